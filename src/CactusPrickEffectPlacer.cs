/*
 * Runs a cactus's spike cycle and applies a stacking prick effect to tagged objects that enter its
 * trigger. Enter and exit events keep a running enemy count and each target's stack counter. The
 * first qualifying entry starts the cycle. Each round shows the open sprite, broadcasts
 * EventCactusSpikeExtended and repeats after spikeReextensionInterval seconds while the count is
 * above zero. A recount from the trigger's contacts, run once per second, overwrites the running
 * count.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TagFrenzy;

public class CactusPrickEffectPlacer : MonoBehaviour
{
	public const string EventCactusSpikeExtended = "EventCactusSpikeExtended";

	public float spikeReextensionInterval = 0f;
	public List<string> detectTags = new List<string>();
	public System.Action OnSpikesExtended;
	
	private tk2dSprite cactusSprite;
	public MapObjectEffect effectData;
	private BoxTrigger boxTrigger;
	private bool spikesExtending = false;
	private int enemyCount = 0;
	private string cactusCloseSpriteKey, cactusOpenSpriteKey;

	void Start()
	{
		cactusSprite = GetComponent<tk2dSprite>();

		// Sprite keys come from the object name: a cactus named cactusA uses cactusA-1 when closed
		// and cactusA-2 when open.
		cactusCloseSpriteKey = gameObject.name;
		cactusOpenSpriteKey = cactusCloseSpriteKey;
		cactusCloseSpriteKey += "-1";
		cactusOpenSpriteKey += "-2";
		cactusSprite.SetSprite(cactusCloseSpriteKey);
		cactusSprite.scale = new Vector3(1.3f, 1.3f, 1);
		boxTrigger = GetComponent<BoxTrigger>();
	}

	void OnEnable()
	{
		gameObject.AddEventListener<GameObject>("EventOnObjectEnter", OnObjectEnter);
		gameObject.AddEventListener<GameObject>("EventOnObjectExit", OnObjectExit);

		// If the cycle was running when the object was disabled, re-enabling restarts it, because
		// OnDisable stopped its coroutines and its recount.
		if(spikesExtending)
		{
			ExtendSpike();
			InvokeRepeating("RecheckEnemyCount", 0, 1);
		}
	}
	
	void OnDisable()
	{
		gameObject.RemoveEventListener<GameObject>("EventOnObjectEnter", OnObjectEnter);
		gameObject.RemoveEventListener<GameObject>("EventOnObjectExit", OnObjectExit);
		StopAllCoroutines();
		CancelInvoke("RecheckEnemyCount");
	}

	void RecheckEnemyCount()
	{
		// Counts the current contacts that pass ShouldDetect and replaces enemyCount with that
		// number, so the count follows the actual contacts, not the tally built from events.
		List<Collider> colliders = boxTrigger.Contacts;
		
		int count = 0;
		
		foreach(Collider collider in colliders)
		{
			if(ShouldDetect(collider.gameObject))
			{
				count++;
			}
		}
		
		enemyCount = count;
	}

	void ExtendSpike()
	{
		cactusSprite.SetSprite(cactusOpenSpriteKey);
		
		gameObject.BroadcastGlobal(EventCactusSpikeExtended);

		StartCoroutine(coRetractSpike());
		StartCoroutine(coReExtendSpike());
	}

	IEnumerator coRetractSpike()
	{
		// The open sprite shows for 0.15 seconds per extension.
		yield return new WaitForSeconds(0.15f);

		cactusSprite.SetSprite(cactusCloseSpriteKey);
	}

	IEnumerator coReExtendSpike()
	{
		yield return new WaitForSeconds(spikeReextensionInterval);
		
		// When nothing is left in range, the recount stops and the next qualifying entry starts a
		// new cycle.
		if(enemyCount > 0)
		{
			ExtendSpike();
		}
		else
		{
			CancelInvoke("RecheckEnemyCount");
			spikesExtending = false;
		}
	}

	private bool ShouldDetect(GameObject go)
	{
		if(detectTags.Count == 0)
		{
			return false;
		}

		return detectTags.Intersect(go.tags()).Any();
	}

	void OnObjectEnter(GameObject go)
	{
		if(!ShouldDetect(go))
		{
			return;
		}
		
		EffectsController goEffectsController = go.GetComponent<EffectsController>();
		
		// Objects without an EffectsController are neither counted nor given the effect.
		if(goEffectsController == null)
		{
			return;
		}
		
		enemyCount++;
		
		CactusPrickEffect cactusPrickEffect = go.GetComponent<CactusPrickEffect>();
		
		// One CactusPrickEffect per target is shared by every cactus touching it, so a second
		// cactus only raises its StackCounter.
		if(cactusPrickEffect != null)
		{
			cactusPrickEffect.StackCounter++;
		}
		else
		{
			cactusPrickEffect = go.AddComponent<CactusPrickEffect>();
			cactusPrickEffect.effectData = effectData;
			cactusPrickEffect.damage = effectData.DamagePerSecond;
			cactusPrickEffect.parent = go.transform;
			goEffectsController.AddEffect(cactusPrickEffect);
			cactusPrickEffect.StackCounter++;
		}
		
		//to prevent repetitive invoking
		if(!spikesExtending)
		{
			spikesExtending = true;
			ExtendSpike();
			InvokeRepeating("RecheckEnemyCount", 0, 1);
		}
	}
	
	void OnObjectExit(GameObject go)
	{
		if(!ShouldDetect(go))
		{
			return;
		}
		
		CactusPrickEffect cactusPrickEffect = go.GetComponent<CactusPrickEffect>();
		
		if(cactusPrickEffect != null)
		{
			// The count goes down only for targets that carry a CactusPrickEffect, and it is
			// clamped at zero.
			enemyCount --;
			
			if(enemyCount <= 0)
			{
				enemyCount = 0;
			}
			
			cactusPrickEffect.StackCounter--;
			
			// The effect ends only after every cactus that stacked it has been left.
			if(cactusPrickEffect.StackCounter <= 0)
			{
				cactusPrickEffect.EndFX();
			}
		}
	}
}
