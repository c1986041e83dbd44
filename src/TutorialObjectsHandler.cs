/*
 * Gives tutorial steps one place to switch game features on and off: HUD parts, item shop, hero
 * freeze, wave indicators and monster waves, god ability buttons, camera pan, flower drops and
 * cave slots. Most methods find their target with FindObjectOfType on every call.
 * waveIndicatorHandler and caveSlotsManager are cached after their first lookup. panController
 * must be assigned before ToggleCameraPan is called; TutorialLevelTwoHandler sets it in Awake.
 */
using UnityEngine;

public class TutorialObjectsHandler : MonoBehaviour {

	public WaveIndicatorHandler waveIndicatorHandler;
	public CameraPanController panController;
	public CaveSlotsManager caveSlotsManager;

	void Start () 
	{
		// Methods that use caveSlotsManager look it up themselves when it is still null, so they
		// also work before Start has run.
		caveSlotsManager = FindObjectOfType(typeof(CaveSlotsManager)) as CaveSlotsManager;
	}
	
	public void EnableItemShopSaleButton(bool enable)
	{
		var shop = FindObjectOfType(typeof(ItemShopHandler)) as ItemShopHandler;
		shop.EnableSaleButton(enable, false);
	}

	public void EnableItemShop(bool enable)
	{
		if (enable)
		{
			// The shop is switched by broadcast; no listener is required.
			Messenger.Broadcast("EventEnableItemShop", MessengerMode.DONT_REQUIRE_LISTENER);
		}
		else
		{
			Messenger.Broadcast("EventDisableItemShop", MessengerMode.DONT_REQUIRE_LISTENER);
		}
	}

	public void ShowPauseHUD(bool show)
	{
		var pause = FindObjectOfType(typeof(PauseButtonController)) as PauseButtonController;
		pause.ShowUI(show);
	}
	
	public void FreezeHero(bool freeze)
	{
		var heroState = FindObjectOfType(typeof(HeroStateController)) as HeroStateController;
		heroState.FreezeHero = freeze;
	}

	public void ShowFlowerHUD(bool show)
	{
		var flowerController = FindObjectOfType(typeof(FlowerCounterController)) as FlowerCounterController;
		flowerController.ShowUI(show);
	}

	public void ShowPebbleHUD(bool show)
	{
		var pebbleController = FindObjectOfType(typeof(PebbleCounterController)) as PebbleCounterController;
	    pebbleController.ShowUI(show);
	    // The pebble icon animates on hide as well as on show.
	    pebbleController.AnimatePebbleIcon();
	}

	public void ShowWaveIndicator(bool show)
	{
		if (waveIndicatorHandler == null)
		{
			waveIndicatorHandler = FindObjectOfType(typeof(WaveIndicatorHandler)) as WaveIndicatorHandler;
		}
		
		if (show)
		{
			waveIndicatorHandler.ShowAllActiveWaveIndicators();
		}
		else
		{
			waveIndicatorHandler.HideTemporarilyWaveIndicators();
		}
	}

	public void PauseMonsterWaves(bool pause)
	{
		var monsterWaveHandler = FindObjectOfType(typeof(MonsterWavesHandler)) as MonsterWavesHandler;
		// PauseMonsterWaves and ToggleGodAbilityButtonState do nothing when their component is
		// absent.
		if (monsterWaveHandler != null)
		{
			monsterWaveHandler.Paused = pause;
		}
	}

	public void HideGodAbilities(bool hidden)
	{
		var godAbilityHandler = FindObjectOfType(typeof(GodAbilityButtonsManager)) as GodAbilityButtonsManager;
		godAbilityHandler.HideButtons = hidden;
	}

    public void ToggleGodAbilityButtonState(bool clickable)
	{
		var godAbilityHandler = FindObjectOfType(typeof(GodAbilityButtonsManager)) as GodAbilityButtonsManager;
	    if (godAbilityHandler != null)
	    {
	        godAbilityHandler.Clickable = clickable;
	    }
	}

	public void ToggleCameraPan(bool enabled)
	{
		panController.PanEnabled = enabled;
	}
	
	public void DisableFlowerDrop(bool disable)
	{
		GameController gameController = FindObjectOfType(typeof(GameController)) as GameController;
		// The flower drop flag lives on the spawner reached through GameController's
		// MonsterWaveHandler.
		MonsterSpawner monsterSpawner = gameController.MonsterWaveHandler.monsterSpawner;
		monsterSpawner.disableFlowerDrop = disable;
	}
	
	public void EnableCaveSlots(bool value)
	{
		if (caveSlotsManager == null)
		{
			caveSlotsManager = (CaveSlotsManager)FindObjectOfType(typeof(CaveSlotsManager));
		}
		
		caveSlotsManager.EnableCaveSlotsInteraction(value);
	}
	
	public void ActivateCaveSlot(int caveSlotId, bool value)
	{
		if (caveSlotsManager == null)
		{
			caveSlotsManager = (CaveSlotsManager)FindObjectOfType(typeof(CaveSlotsManager));
		}
		
		// True activates the slot with this ID; false deactivates it.
		if (value)
		{
			caveSlotsManager.ActivateCaveSlot(caveSlotId);
		}
		else
		{
			caveSlotsManager.DeactivateCaveSlot(caveSlotId);
		}
	}
	
}
