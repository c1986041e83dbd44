/*
 * Plays randomly picked UI sounds for cave actions (build, rally point, sell, upgrade and popup),
 * each from its own key array and at its own volume. Sounds go through a SoundPlayer on the same
 * object, which Start binds to the GameController's cave sound handler. Sell sounds skip
 * SoundPlayer.PlaySound and play as one-shot clips at the object's position.
 */
using System;
using UnityEngine;

public class CaveUISoundController : MonoBehaviour
{
	public string[] BuildSoundKeys;

	public string[] RallyPointSoundKeys;

	public string[] SellSoundKeys;

	public string[] UpgradeSoundKeys;

	public string[] PopupSoundKeys;

	private SoundPlayer player;

	private void Start()
	{
		// The player is looked up in Start, so a Play method called from another component's Awake
		// would find it still unset.
		this.player = base.GetComponent<SoundPlayer>();
		GameController gameController = (GameController)UnityEngine.Object.FindObjectOfType(typeof(GameController));
		this.player.SoundHandler = gameController.CaveSoundHandler;
	}

	private void Update()
	{
	}

	public void PlayBuildSound()
	{
		// Build sounds play at 0.7 volume, upgrades at 0.8 and the rest at full volume.
		float volumeLevel = 0.7f;
		this.PlayRandomSound(this.BuildSoundKeys, volumeLevel);
	}

	public void PlayRallyPointSound()
	{
		float volumeLevel = 1f;
		this.PlayRandomSound(this.RallyPointSoundKeys, volumeLevel);
	}

	public void PlaySoldSound()
	{
		// The SoundOn check happens here because this path never reaches SoundPlayer.PlaySound.
		if (!this.player.SoundOn)
		{
			return;
		}
		if (this.SellSoundKeys == null)
		{
			return;
		}
		if (this.SellSoundKeys.Length == 0)
		{
			return;
		}
		int index = UnityEngine.Random.Range(0, this.SellSoundKeys.Length);
		string key = this.SellSoundKeys[index];
		AudioClip sound = this.player.SoundHandler.GetSound(key);
		// PlayClipAtPoint plays on a temporary source of its own, so the sound keeps playing even
		// if this object goes away right after a sale.
		AudioSource.PlayClipAtPoint(sound, base.transform.position);
	}

	public void PlayUpgradeSound()
	{
		float volumeLevel = 0.8f;
		this.PlayRandomSound(this.UpgradeSoundKeys, volumeLevel);
	}

	public void PlayPopupSound()
	{
		if (!this.player.SoundOn)
		{
			return;
		}
		float volumeLevel = 1f;
		this.PlayRandomSound(this.PopupSoundKeys, volumeLevel);
	}

	private void PlayRandomSound(string[] keys, float volumeLevel)
	{
		if (keys == null)
		{
			return;
		}
		if (keys.Length == 0)
		{
			return;
		}
		// The int overload of Random.Range excludes the upper bound, so every index lands within
		// the array.
		int index = UnityEngine.Random.Range(0, keys.Length);
		string soundKey = keys[index];
		this.player.PlaySound(soundKey, 1f, volumeLevel);
	}
}
