using System;
using UnityEngine;

/// <summary>
/// A cave unit's sounds, played through the unit sound set; each list holds alternatives and one
/// is picked at random, at a pitch within 6 percent. The events let the network mirror them.
/// </summary>
[RequireComponent(typeof(SoundPlayer))]
public class UnitSoundController : MonoBehaviour
{
	public string[] AttackSoundKeys;
	public string[] BattleCrySoundKeys;
	public string[] DeathSoundKeys;
	public string[] HitSoundKeys;
	public string[] HurtSoundKeys;

	public Action OnPlayAttackSound;
	public Action OnPlayDeathSound;
	public Action OnPlayHitSound;
	public Action OnPlayHurtSound;

	private SoundPlayer player;

	void Awake()
	{
		// Set here rather than in Start, because a unit cries out as soon as it gets its data.
		player = GetComponent<SoundPlayer>();
		GameController gameController = (GameController)FindObjectOfType(typeof(GameController));
		player.SoundHandler = gameController.UnitSoundHandler;
	}

	public void PlayAttackSound()
	{
		if (OnPlayAttackSound != null)
		{
			OnPlayAttackSound();
		}
		PlayRandomSound(AttackSoundKeys, 0.6f);
	}

	public void PlayBattleCrySound()
	{
		PlayRandomSound(BattleCrySoundKeys, 0.8f);
	}

	public void PlayDeathSound()
	{
		if (OnPlayDeathSound != null)
		{
			OnPlayDeathSound();
		}
		PlayRandomSound(DeathSoundKeys, 0.8f);
	}

	public void PlayHitSound()
	{
		if (OnPlayHitSound != null)
		{
			OnPlayHitSound();
		}
		PlayRandomSound(HitSoundKeys, 0.6f);
	}

	public void PlayHurtSound()
	{
		if (OnPlayHurtSound != null)
		{
			OnPlayHurtSound();
		}
		PlayRandomSound(HurtSoundKeys, 0.7f);
	}

	private void PlayRandomSound(string[] keys, float volumeLevel)
	{
		if (keys == null || keys.Length == 0)
		{
			return;
		}

		string key = keys[UnityEngine.Random.Range(0, keys.Length)];
		float pitch = 1f + UnityEngine.Random.Range(-6f, 6f) / 100f;
		player.PlaySound(key, pitch, volumeLevel);
	}
}
