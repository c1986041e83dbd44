/*
 * Owns the god ability controllers and their buttons. When a config is set (in Start from the
 * GameController, through the setter, or on the EventUpdateData message), UpdateData gives each
 * controller its ability data, records the abilities allowed on the current stage, and shows or
 * hides each button to match. Start then passes the map type and customization handler to every
 * controller and broadcasts each unlocked key. It also offers lookup by key, a cheat switch that
 * clears cooldowns, and a raycast test against restricted tags.
 */
using System.Linq;
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(GodAbilityButtonsManager))]
public class GodAbilityManager : MonoBehaviour {
	public GodAbilityController[] godAbilityControllers;

	private GameController gameController;
	private GodAbilityButtonsManager buttonsManager;

	private CavemanConfigXML config;
	private bool enableCheat;

	public MapObjectCustomizationHandler mapObjectCustomization;
	
	private List<string> unlockedAbilities = new List<string>();
	public List<string> restrictedObjectTag = new List<string>();

	#region //=====================DATA=====================
	public GameController GameController {
		get {
			if (gameController == null) {
				// FindObjectOfType scans the whole scene, so the result is cached; the search
				// repeats while nothing is found.
				gameController = FindObjectOfType(typeof(GameController)) as GameController;
			}

			return gameController;
		}
	}
	
	public CavemanConfigXML Config {
		get {
			return config;
		}
		set {
			config = value;

			if (config != null) {
				UpdateData();
			}
		}
	}

	public bool EnableCheat {
		get {
			return enableCheat;
		}
		set {
			enableCheat = value;
			// Turning the cheat on cancels every running cooldown, and StartCooldown then refuses
			// new ones; turning it off changes nothing at once.
			if (value) {
				foreach (GodAbilityController controller in godAbilityControllers) {
					controller.CancelCooldown();
				}
			}
		}
	}
	#endregion

	#region //===================MONO_METHOD==================
	private void OnEnable() {
		Messenger.AddListener("EventUpdateData", UpdateData);

	}

	private void OnDisable() {
		Messenger.RemoveListener("EventUpdateData", UpdateData);
	}
	
	private void Start() {
		buttonsManager = GetComponent<GodAbilityButtonsManager>();
		
		// The config is set through the property so that UpdateData runs; buttonsManager is
		// fetched first because UpdateData uses it.
		if (config == null) {
			Config = this.GameController.CurrentConfigData;
		}
		
		foreach (GodAbilityController controller in godAbilityControllers) {
			controller.mapType = this.GameController.CurrentStage.Map.MapType;
			controller.mapObjectCustomization = mapObjectCustomization;
		}
		
		foreach (string abilityKey in unlockedAbilities) {
			Messenger<string>.Broadcast("AbilityUnlocked", abilityKey, MessengerMode.DONT_REQUIRE_LISTENER);
		}
	}
	#endregion

	private void UpdateData() {
		if (godAbilityControllers == null) {
			return;
		}
		
		foreach (GodAbilityController controller in godAbilityControllers) {
			GodAbility godAbility = config.GetGodAbility(controller.godAbilityKey);
			controller.godAbilityData = godAbility;

			// Every controller receives its data, but only abilities allowed on this stage are
			// recorded as unlocked.
			if (IsAbilityAllowed(godAbility)) {
				unlockedAbilities.Add(controller.godAbilityKey);
			}
		}

		foreach (GodAbilityButtonController button in buttonsManager.buttons) {
			GodAbility godAbility = config.GetGodAbility(button.buttonId);
			button.isUnlocked = IsAbilityAllowed(godAbility);
			button.IsHidden = !IsAbilityAllowed(godAbility);
		}
		
		buttonsManager.UpdateButtonPosition();
		// Assigning HideButtons to itself runs its setter again, reapplying the current hidden
		// state after buttons were changed and repositioned.
		buttonsManager.HideButtons = buttonsManager.HideButtons;
	}

	public GodAbilityController GetGodAbilityController(string godAbilityKey) {
		IEnumerable<GodAbilityController> q = from controller in godAbilityControllers
				where controller.godAbilityKey.Equals(godAbilityKey)
				select controller;

		if (q.Count() > 0) {
			return q.First();
		}

		return null;
	}
	
	private bool IsAbilityAllowed(GodAbility ability) {
		int stageId = this.GameController.CurrentStage.Id;
		List<string> stageAllowed = new List<string>(ability.StageAllowed);
		
		// Stage ids are compared as strings, so stage 3 is allowed only if "3" appears in
		// StageAllowed.
		if (stageAllowed.Contains(stageId.ToString())) {
			return true;
		}
			
		return false;
	}
	
	public bool IsObjectTagFromListHit(Vector3 location) {
		// Casts from the main camera through the screen point and checks every hit, not only the
		// nearest, so a restricted object behind another still counts.
		Ray ray = Camera.main.ScreenPointToRay(location);
		RaycastHit[] hits = Physics.RaycastAll(ray);
		foreach (RaycastHit hit in hits) {
			if (restrictedObjectTag.Contains(hit.collider.gameObject.tag)) {
				return true;
			}
		}
		return false;
	}
}
