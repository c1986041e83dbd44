/*
 * Guides the player into the item shop. Load caches the config and save data from GameController,
 * turns off the shop button and places the step beside the shop. Play spotlights the shop and
 * raises the textbox, and when the textbox is fully up the shop button and input come back on. A
 * spotlight click is passed to the shop as a click. The shop-clicked event resumes the game and
 * moves the info and god-ability buttons to UI settings. The shop-opened event grants starter
 * items once, enables flower drops, shows the item HUD, schedules the next wave and advances.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TutorialOpenTheStore : TutorialStepBase 
{
	public TutorialTextboxController textBoxController;
	private CavemanConfigXML cavemanConfig;
	private UserSaveData userSaveData;
	/// <summary>
	/// Assigned in Load and again in Play; OnSpotlightClicked sends its click to this object.
	/// </summary>
	private ItemShopHandler itemShop;
	
	void Start()
	{
		textBoxController.OnAnimationUpComplete = HandleUpAnimationComplete;
		textBoxController.OnAnimationDownComplete = HandleDownAnimationComplete;
		textBoxController.ChangeText("Use your flowers at the supply store!");
		
		Play();
	}

	private void OnEnable()
	{
		Messenger.AddListener("EventItemShopClicked", OnItemShopClicked);
		Messenger.AddListener("EventItemShopOpened", OnItemShopOpened);
		
		spotlightController.OnSpotlightClicked += OnSpotlightClicked;
	}

	private void OnDisable()
	{
		Messenger.RemoveListener("EventItemShopClicked", OnItemShopClicked);
		Messenger.RemoveListener("EventItemShopOpened", OnItemShopOpened);
		
		spotlightController.OnSpotlightClicked -= OnSpotlightClicked;
	}

	/// <summary>
	/// Collects the tagged info button, if there is one, and every god-ability button, then moves
	/// each one that is not already on layerName onto it, children included. Objects already on the
	/// layer are skipped, so their positions are not converted twice. UIElements gets sorting layer
	/// Default, order 0, and a UI-space position; Default gets Interactable, order 5, and a
	/// scene-space position. Any other name only changes the layer.
	/// </summary>
	private void SendGameElementsToLayer(string layerName)
	{
		List<GameObject> gos = new List<GameObject>();
	
		GameObject infoButton = GameObject.FindGameObjectWithTag("InfoButton");
		if (infoButton != null)
		{
			gos.Add(infoButton);
		}
		
		GodAbilityButtonController[] godButtons = FindObjectsOfType(typeof(GodAbilityButtonController)) as GodAbilityButtonController[];
		foreach(GodAbilityButtonController button in godButtons)
		{
			gos.Add(button.gameObject);
		}
		
		foreach(GameObject go in gos)
		{
			if (LayerMask.LayerToName(go.layer).Equals(layerName))
			{
				continue;
			}
			else
			{
				go.ChangeLayerRecursively(layerName);
				
				if (layerName.Equals("UIElements"))
				{
					go.ChangeSortingLayerRecursively("Default");
					go.ChangeSortingOrderRecursively(0);
					
					go.transform.position = TutorialPointConverter.ConvertToUIPosition(go.transform.position);
				}
				else if (layerName.Equals("Default"))
				{
					go.ChangeSortingLayerRecursively("Interactable");
					go.ChangeSortingOrderRecursively(5);
					
					go.transform.position = TutorialPointConverter.ConvertToGameScenePosition(go.transform.position);
				}
			}
		}
	}
	
	private void GiveUserItems()
	{
		// Only these five item keys get a grant, each with its own amount from
		// FlowerTutorialConfig; any other key is skipped.
		foreach( ItemAbility ia in cavemanConfig.ItemAbilities)
		{
			switch(ia.ItemKey)
			{
			case "moreFood":
				GiveItem(ia.ItemKey, cavemanConfig.FlowerTutorialConfig.FoodEffectAmount);
				break;
				
			case "sackOfPebbles":
				GiveItem(ia.ItemKey, cavemanConfig.FlowerTutorialConfig.PebbleEffectAmount);
				break;
				
			case "fireball":
				GiveItem(ia.ItemKey, cavemanConfig.FlowerTutorialConfig.FireballEffectAmount);
				break;
				
			case "icebox":
				GiveItem(ia.ItemKey, cavemanConfig.FlowerTutorialConfig.IceEffectAmount);
				break;
				
			case "epicMeteor":
				GiveItem(ia.ItemKey, cavemanConfig.FlowerTutorialConfig.MeteorEffectAmount);
				break;
			default:
				//Do nothing
				break;
			}
		}
		// Refreshes the shop so it shows the new counts.
		ItemShopController itemShopController = FindObjectOfType(typeof(ItemShopController)) as ItemShopController;
        itemShopController.UpdateShop();
	}
	
	/// <summary>
	/// Adds amount to the saved count if a status exists, otherwise creates a level 1 status
	/// holding amount; with 3 fireballs owned and an amount of 5, the save then holds 8.
	/// </summary>
	private void GiveItem(string itemKey, int amount)
	{
		ItemAbilityStatus ias = userSaveData.GetItemAbilityStatus(itemKey);
		
		if (ias != null)
		{
			ias.Count = ias.Count + amount;
            userSaveData.UpdateItemAbilityStatus(ias);
		}
		else
		{
			ias = new ItemAbilityStatus();
			ias.itemKey = itemKey;
			ias.Count = amount;
			ias.level = 1;
			
            userSaveData.UpdateItemAbilityStatus(ias);
		}
	}	
	
	public override void Load ()
	{
		base.Load ();
		
		GameController game = FindObjectOfType(typeof(GameController)) as GameController;
		cavemanConfig = game.CurrentConfigData;
		userSaveData = game.UserSaveData;
		
		itemShop = FindObjectOfType(typeof(ItemShopHandler)) as ItemShopHandler;
		itemShop.itemShopButton.enabled = false;

		Vector3 pos = itemShop.gameObject.transform.position;
		// Places the step 125 units left of and 90 below the shop object.
		pos.x -= 125f;
		pos.y -= 90f;
		
		transform.position = pos;
	}
	
	public override void Play()
	{
		base.Play ();
		
		itemShop = FindObjectOfType(typeof(ItemShopHandler)) as ItemShopHandler;
		spotlightController.Move(TutorialPointConverter.ConvertToGameScenePosition(itemShop.transform.position), 800, true);
		spotlightController.ChangeRadius(12f, 0f);
		
		textBoxController.MoveUp();
	}
	
	public override void Stop ()
	{
		base.Stop ();
	}
	
	void HandleUpAnimationComplete()
	{
		// Input and the shop button stay off until the prompt is fully shown.
		ItemShopHandler itemShop = FindObjectOfType(typeof(ItemShopHandler)) as ItemShopHandler;
		itemShop.itemShopButton.enabled = true;
		
		inputDispatcher.enabled = true;
	}
	
	void HandleDownAnimationComplete()
	{

	}
	
	void OnItemShopClicked()
	{
		Messenger.Broadcast("EventTutorialGameResume", MessengerMode.DONT_REQUIRE_LISTENER);
		
		tutorialObjectsHandler.FreezeHero(false);
		
		// While the shop is open, these buttons and the textbox use UI sorting, and the shop's
		// close button is turned off.
		SendGameElementsToLayer("UIElements");
		textBoxController.ChangeSortingLayer("Default");
		textBoxController.ChangeSortingOrder(0);
		textBoxController.ignoreTimeScale = true;
		
		ItemShopCloseButtonController iscbc = FindObjectOfType(typeof(ItemShopCloseButtonController)) as ItemShopCloseButtonController;
		iscbc.button.enabled = false;
	}
	
	void OnItemShopOpened()
	{
		
		// The PlayerPrefs key makes the starter grant a one-time event, even if this step runs
		// again.
		if (PlayerPrefs.HasKey("ItemStoreIntroDone") == false)
		{
			
			GiveUserItems();
			
			PlayerPrefs.SetInt("ItemStoreIntroDone", 1);
			PlayerPrefs.Save();
		}
		
		MapLootDropper mld = FindObjectOfType(typeof(MapLootDropper)) as MapLootDropper;
		mld.EnableCollectable(LootType.Flower, true);
		
		ItemHudController ihc = FindObjectOfType(typeof(ItemHudController)) as ItemHudController;
		ihc.Show();
		
		MonsterWavesHandler mwh = FindObjectOfType(typeof(MonsterWavesHandler)) as MonsterWavesHandler;
		mwh.ScheduleNextWave(false);
		
		AdvanceProgress();
	}

	private void OnSpotlightClicked()
	{
		// The spotlight sits over the shop, so a click on it is passed to the shop's click
		// handler; DontRequireReceiver suppresses the error if no such method is found.
		itemShop.SendMessage("OnItemShopButtonClick",SendMessageOptions.DontRequireReceiver);
	}
}
