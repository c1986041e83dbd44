/*
 * Waits for the first flower dropped by a monster. Load turns off the cave slots, the item shop,
 * the flower HUD, flower-patch interaction and flower collection, and hides the item HUD. The
 * first drop freezes the hero, turns off the god-ability buttons and pauses the game and the
 * monster waves; later drops are ignored. When that same flower finishes launching, the step
 * advances. Stop turns flower-patch interaction back on.
 */
using UnityEngine;

public class TutorialWaitForFlowerToDrop : TutorialStepBase {
	
	private bool firstFlowerDropped;
	private GameObject theFirstFlower;
	
	private void OnEnable()
	{
		Messenger<GameObject>.AddListener("EventMonsterDroppedFlower", OnFlowerDropped);
		Messenger<GameObject>.AddListener("EventFlowerLaunchingComplete", OnFlowerLaunchComplete);
	}
	
	private void OnDisable()
	{
		Messenger<GameObject>.RemoveListener("EventMonsterDroppedFlower", OnFlowerDropped);
		Messenger<GameObject>.RemoveListener("EventFlowerLaunchingComplete", OnFlowerLaunchComplete);
	}
	
	public override void Load ()
	{
		base.Load ();
		
		tutorialObjectsHandler.EnableCaveSlots(false);
		tutorialObjectsHandler.EnableItemShop(false);
		tutorialObjectsHandler.ShowFlowerHUD(false);
		
		// A flag set on the type itself, so it applies to every flower patch until Stop sets it
		// back.
		FlowerPatchController.EnableInteraction = false;
		
		MapLootDropper mld = FindObjectOfType(typeof(MapLootDropper)) as MapLootDropper;
		mld.EnableCollectable(LootType.Flower, false);
		
		inputDispatcher.enabled = true;
		
        ItemHudController ihc = FindObjectOfType(typeof(ItemHudController)) as ItemHudController;
        ihc.Hide();
	}
	
	public override void Play ()
	{
		base.Play ();
	}

	public override void Stop()
	{
		base.Stop ();
		
		FlowerPatchController.EnableInteraction = true;
	}
	
	void OnFlowerDropped(GameObject flower)
	{
		// Only the first drop is handled; its flower is remembered for the launch check.
		if (firstFlowerDropped == true)
		{
			return;
		}
		
		theFirstFlower = flower;
		
		firstFlowerDropped = true;
		
		tutorialObjectsHandler.FreezeHero(true);
		tutorialObjectsHandler.ToggleGodAbilityButtonState(false);
		
		Messenger.Broadcast("EventTutorialGamePause", MessengerMode.DONT_REQUIRE_LISTENER);
		tutorialObjectsHandler.PauseMonsterWaves(true);
	}
	
	void OnFlowerLaunchComplete(GameObject flower)
	{
		// Launch events for other flowers are ignored; before any drop, theFirstFlower is null, so
		// no flower matches.
		if (theFirstFlower != flower)
		{
			return;
		}
		
		AdvanceProgress ();
	}
}
