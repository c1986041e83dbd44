/*
 * Plays randomly chosen altar sounds through a SoundPlayer on the same object. A ClickSound key
 * plays when the global "OnFoodAltarClick" message arrives, and a LoseFood key plays when the
 * FoodAltarController on the same object raises OnFoodLost. Awake caches both components, Start
 * binds the player to the GameController's altar sound handler, and OnEnable and OnDisable add and
 * remove the two subscriptions.
 */
using System;
using UnityEngine;

public class AltarSoundController : MonoBehaviour
{
	public string[] LoseFood;

	public string[] ClickSound;

	private SoundPlayer player;

	private FoodAltarController altarController;

	private void Awake()
	{
		this.player = base.GetComponent<SoundPlayer>();
		this.altarController = base.GetComponent<FoodAltarController>();
	}

	private void Start()
	{
		GameController gameController = (GameController)UnityEngine.Object.FindObjectOfType(typeof(GameController));
		this.player.SoundHandler = gameController.AltarSoundHandler;
	}

	private void OnEnable()
	{
		Messenger.AddListener("OnFoodAltarClick", new Callback(this.PlayClickSound));
		// The altar controller is optional; without one only click sounds can play.
		if (this.altarController != null)
		{
			this.altarController.OnFoodLost += new Action(this.FoodLost);
		}
	}

	private void OnDisable()
	{
		Messenger.RemoveListener("OnFoodAltarClick", new Callback(this.PlayClickSound));
		if (this.altarController != null)
		{
			this.altarController.OnFoodLost -= new Action(this.FoodLost);
		}
	}

	private void Update()
	{
	}

	public void PlayFoodLostSound()
	{
		this.PlayRandomSound(this.LoseFood, 1f);
	}

	public void PlayClickSound()
	{
		this.PlayRandomSound(this.ClickSound, 1f);
	}

	private void FoodLost()
	{
		this.PlayFoodLostSound();
	}

	private void OnFoodAltarClick()
	{
		this.PlayClickSound();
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
		// The int overload of Random.Range excludes the upper bound, so with three keys the index
		// is 0, 1 or 2.
		int index = UnityEngine.Random.Range(0, keys.Length);
		string soundKey = keys[index];
		this.player.PlaySound(soundKey, 1f, volumeLevel);
	}
}
