/*
 * Plays hero sound effects, each drawn at random from its own key array. Every sound gets a pitch
 * within ±6% and a fixed volume. Awake caches the SoundPlayer, and Start routes it to the scene
 * GameController's player sound handler.
 */
using System;
using UnityEngine;
using TouchScript.Gestures;

[RequireComponent(typeof(SoundPlayer))]
public class HeroSoundController : MonoBehaviour
{
	public string[] MoveSoundKeys;
	public string[] HurtSoundKeys;
	public string[] PickPebbleSoundKeys;
	public string[] PickFlowerSoundKeys;
	public SoundPlayer player;
	private float pitchMinPercentage = -6f;
	private float pitchMaxPercentage = 6f;
	
	void Awake()
	{
		player = GetComponent<SoundPlayer>();
	}
	
	void Start()
	{
		// Requires a GameController in the scene, because its handler is read without a null
		// check.
		GameController gc = (GameController)FindObjectOfType(typeof(GameController));
		player.SoundHandler = gc.PlayerSoundHandler;
	}
	
	public void PlayMoveSound(){
		// Movement plays quieter than the other sounds, which use full volume.
		float volumeLevel = 0.8f;
		PlayRandomSound(MoveSoundKeys,RandomPitch(),volumeLevel);
	}
	public void PlayHurtSound(){
		float volumeLevel = 1f;
		PlayRandomSound(HurtSoundKeys,RandomPitch(),volumeLevel);
	}
	public void PlayPickFlowerSound(){
		float volumeLevel = 1f;
		PlayRandomSound(PickFlowerSoundKeys,RandomPitch(),volumeLevel);
	}
	public void PlayPickPebbleSound(){
		float volumeLevel = 1f;
		PlayRandomSound(PickPebbleSoundKeys,RandomPitch(),volumeLevel);
	}
	private void PlayRandomSound(string[] keys, float pitch, float volumeLevel){
		// Null or empty key arrays play nothing.
		if(keys == null){
			return;
		}
		if(keys.Length == 0){
			return ;
		}
		
		// The int overload excludes the upper bound, so the index stays within 0 to Length-1.
		int rand = UnityEngine.Random.Range(0,keys.Length);
		string clipName = keys[rand];
		player.PlaySound(clipName,pitch,volumeLevel);
		
	}
	
	private float RandomPitch(){
		float randPitch = UnityEngine.Random.Range(pitchMinPercentage,pitchMaxPercentage);
		// Turns a percentage into a multiplier; for example, -6 gives 0.94 and 6 gives 1.06.
		float pitch = 1+1*(randPitch/100f);
		return pitch;
	}
}
