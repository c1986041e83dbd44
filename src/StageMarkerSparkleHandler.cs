/*
 * Runs a repeating random sparkle cycle over registered particle emitters. Starting the cycle
 * waits deactivationDelay seconds, turns every emitter off, waits one more second and sets
 * shouldSparkle, which Update consumes to pick a few emitters at random. Each picked emitter waits
 * 8 to 15 seconds, emits for 2.2 seconds, then leaves the active list. When that list is empty,
 * shouldSparkle is set again and a new round begins. Stopping the cycle, or disabling the
 * component, empties both lists.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class StageMarkerSparkleHandler : MonoBehaviour
{	
	private List<ParticleEmitter> sparkleEmitters;
	
	private bool shouldSparkle;
	
	private List<GameObject> sparklingObjects;
	
	private List<ParticleEmitter> activeSparkleEmitter;
	
	/// <summary>
	/// Created on first use, so OnDisable and StopRandomSparkleEmittion can clear it before any
	/// round has run.
	/// </summary>
	private List<GameObject> SparklingObjects
	{
		get 
		{
			if (sparklingObjects == null)
				sparklingObjects = new List<GameObject>();
			return sparklingObjects;
		}
	}
	
	private List<ParticleEmitter> ActiveSparkleEmitter
	{
		get 
		{
			if (activeSparkleEmitter == null)
				activeSparkleEmitter = new List<ParticleEmitter>();
			return activeSparkleEmitter;
		}
	}
		
	/// <summary>
	/// Seconds between StartRandomSparkleEmittion and the first shutdown of all emitters;
	/// WaitForDeactivation uses its own fixed 2.2 seconds.
	/// </summary>
	public float deactivationDelay = 2.2f;
	
	void Awake () 
	{
		sparkleEmitters = new List<ParticleEmitter>();
	}
	
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (shouldSparkle)
		{
			shouldSparkle = false;
			PrepareForSparkle();
		}
	}
	
	void OnDisable ()
	{
		if (sparkleEmitters != null)
			sparkleEmitters.Clear();
		ActiveSparkleEmitter.Clear();
	}
	
	public void AddSparkleEmitter (ParticleEmitter emitter)
	{
		// Duplicates are ignored, so each emitter appears once in the pool.
		if (!sparkleEmitters.Contains(emitter))
			sparkleEmitters.Add(emitter);
	}
	
	public void StartRandomSparkleEmittion ()
	{
		StartCoroutine("WaitToDisableParticles");
	}
	
	public void StopRandomSparkleEmittion ()
	{
		StopAllCoroutines();
		foreach (ParticleEmitter emitter in ActiveSparkleEmitter)
			emitter.emit = false;
		ActiveSparkleEmitter.Clear();
		sparkleEmitters.Clear();
	}
	
	IEnumerator WaitToDisableParticles ()
	{
		WaitForSeconds wait = new WaitForSeconds(deactivationDelay);
		yield return wait;
		
		DisableParticles(sparkleEmitters);
	}
	
	void DisableParticles (List<ParticleEmitter> emitters)
	{
		foreach (ParticleEmitter emitter in emitters)
		{
			emitter.emit = false;
		}
		
		StartCoroutine("WaitForPreparation");
	}
	
	IEnumerator WaitForPreparation ()
	{
		WaitForSeconds wait = new WaitForSeconds(1.0f);
		yield return wait;
		
		shouldSparkle = true;
	}
	
	void PrepareForSparkle ()
	{
		if (sparkleEmitters == null)
			return;
		
		// With no emitters registered, nothing is scheduled and the cycle ends until it is started
		// again.
		if (sparkleEmitters.Count > 0)
		{
			// The integer Random.Range excludes its upper bound: with 5 emitters the count is 1 or
			// 2, and with 1 or 2 emitters it is always 1.
			int count = Random.Range(1, Mathf.Min(sparkleEmitters.Count, 3));
			for (int i = 0; i < count; i++)
			{
				int index = Random.Range(0, sparkleEmitters.Count);
				
				ParticleEmitter emitter = sparkleEmitters[index];
				
				// A repeated pick of an already active emitter is skipped rather than drawn again,
				// so fewer than count emitters may start.
				if (ActiveSparkleEmitter.Contains(emitter))
					continue;
				
				else
				{
					ActiveSparkleEmitter.Add(emitter);
					StartCoroutine("WaitForActivation", emitter);
				}
			}
		}
		
		shouldSparkle = false;
	}
	
	IEnumerator WaitForActivation (ParticleEmitter emitter)
	{
		float delay = 0f;
		// The integer overload is used, so the wait is a whole number of seconds from 8 to 15.
		delay = Random.Range(8, 16);
		
		WaitForSeconds wait = new WaitForSeconds(delay);
		yield return wait;
		
		emitter.emit = true;
		
		StartCoroutine("WaitForDeactivation", emitter);
	}
	
	IEnumerator WaitForDeactivation (ParticleEmitter emitter)
	{
		float delay = 2.2f;
		
		WaitForSeconds wait = new WaitForSeconds(delay);
		yield return wait;
		
		emitter.emit = false;
		ActiveSparkleEmitter.Remove(emitter);
		
		// The next round is requested only after every active emitter has finished, so one round
		// ends before the next begins.
		if (ActiveSparkleEmitter.Count == 0)
			shouldSparkle = true;
	}
}
