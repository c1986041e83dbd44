/*
 * Plays monster attack and death sounds through a SoundPlayer on the same object, which Awake
 * binds to the GameController's monster handler. MonsterAttacked and MonsterDied share a
 * canPlaySound gate that Update reopens after a random cooldown of 1.0 to 2.9 seconds, so rapid
 * events don't stack sounds. Attack sounds play only on a random roll, with pitch varied by up to
 * 6 percent either way. Death sounds play as one-shot clips at the monster's position.
 */
using System;
using UnityEngine;

public class MonsterSoundController : MonoBehaviour
{
	public string[] AttackSoundKeys;

	public string[] DeathSoundKeys;

	public Action OnPlayAttackSound;

	public Action OnPlayDeathSound;

	private SoundPlayer player;

	private float pitchMinPercentage = -6f;

	private float pitchMaxPercentage = 6f;

	private float timer;

	private int attackSoundChance = 70;

	private bool canPlaySound = true;

	private void Awake()
	{
		this.player = base.GetComponent<SoundPlayer>();
		GameController gameController = (GameController)UnityEngine.Object.FindObjectOfType(typeof(GameController));
		this.player.SoundHandler = gameController.MonsterSoundHandler;
	}

	private void Start()
	{
	}

	private void Update()
	{
		// While the gate is closed the timer counts down. Otherwise every frame re-rolls the timer
		// and keeps the gate open, so the countdown starts from the value rolled on the frame
		// before the sound played.
		if (this.timer > 0f && !this.canPlaySound)
		{
			this.timer -= Time.deltaTime;
		}
		else
		{
			this.canPlaySound = true;
			// Range(10, 30) with ints yields 10 to 29, which gives a cooldown of 1.0 to 2.9
			// seconds.
			this.timer = (float)UnityEngine.Random.Range(10, 30) / 10f;
		}
	}

	public void PlayAttackSound()
	{
		// Listeners are notified even when the roll below skips the sound.
		if (this.OnPlayAttackSound != null)
		{
			this.OnPlayAttackSound();
		}
		float volumeLevel = 0.55f;
		// The int overload returns 1 to 99, so rolls of 70 or less pass: 70 of the 99 values,
		// about 71 percent.
		int roll = UnityEngine.Random.Range(1, 100);
		if (roll <= this.attackSoundChance)
		{
			this.PlayRandomSound(this.AttackSoundKeys, this.RandomPitch(), volumeLevel);
		}
	}

	public void PlayDeathSound()
	{
		if (this.OnPlayDeathSound != null)
		{
			// Death listeners fire before the SoundOn and key checks, so they run even when
			// nothing plays.
			this.OnPlayDeathSound();
		}
		if (!this.player.SoundOn)
		{
			return;
		}
		if (this.DeathSoundKeys == null)
		{
			return;
		}
		if (this.DeathSoundKeys.Length == 0)
		{
			return;
		}
		float volumeLevel = 0.8f;
		int index = UnityEngine.Random.Range(0, this.DeathSoundKeys.Length);
		string key = this.DeathSoundKeys[index];
		AudioClip sound = this.player.SoundHandler.GetSound(key);
		// The one-shot clip plays on its own temporary source, so it keeps playing if the monster
		// is removed right away.
		AudioSource.PlayClipAtPoint(sound, base.transform.position, volumeLevel);
	}

	/// <summary>
	/// Both entry points share one gate, so a death that comes just after an attack sound is silent
	/// until the cooldown reopens the gate.
	/// </summary>
	private void MonsterAttacked()
	{
		if (this.canPlaySound)
		{
			this.canPlaySound = false;
			this.PlayAttackSound();
		}
	}

	private void MonsterDied()
	{
		if (this.canPlaySound)
		{
			this.canPlaySound = false;
			this.PlayDeathSound();
		}
	}

	private void PlayRandomSound(string[] keys, float pitch, float volumeLevel)
	{
		if (keys == null)
		{
			return;
		}
		if (keys.Length == 0)
		{
			return;
		}
		int index = UnityEngine.Random.Range(0, keys.Length);
		string soundKey = keys[index];
		this.player.PlaySound(soundKey, pitch, volumeLevel);
	}

	private float RandomPitch()
	{
		float percent = UnityEngine.Random.Range(this.pitchMinPercentage, this.pitchMaxPercentage);
		// For example, a roll of 3 gives pitch 1.03 and a roll of -6 gives 0.94.
		return 1f + 1f * (percent / 100f);
	}
}
