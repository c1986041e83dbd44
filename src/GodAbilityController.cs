/*
 * Base behaviour for one god ability. It tracks whether the ability is selected, cooling down or
 * blocked, and leaves virtual hooks for subclasses to act on input and cast. Awake takes the
 * sibling button and cooldown components, OnEnable wires them together with screen input and
 * Messenger events, and OnDisable removes the same set. Selection sets isReady, while
 * StartCooldown and the cooldown component's end callback toggle isInCooldown, which gates both
 * selection and the early-wave fast-forward. The parent GodAbilityManager is found lazily and
 * supplies the input dispatcher and the cheat flag.
 */
using System;
using UnityEngine;

public class GodAbilityController : MonoBehaviour {	
	public MapObjectCustomizationHandler mapObjectCustomization;
	public Camera uiCamera;
	
	/// <summary>
	/// True from StartCooldown until OnCooldownEnd or CancelCooldown; while set, button selection
	/// and deselection are ignored.
	/// </summary>
	protected bool isInCooldown = false;
	protected bool canCast = true;
	protected bool isReady;
	
	public string godAbilityKey;
	public GodAbility godAbilityData;
	
	public MapType mapType;
	public bool blockTouch;
	
	protected GodAbilityButtonController buttonController;
	protected AbilityCooldownController cooldownController;
	
	private GodAbilityManager godAbilityManager;
	/// <summary>
	/// These are plain delegate fields, not events, so assigning one replaces any earlier handler
	/// instead of adding to it.
	/// </summary>
	public Action<string, Vector3, GodAbilityUpgrade> OnGodAbilityCast;
	public Action<string, float> OnCooldownReduced;
	public Action OnCooledDown;
	
	private void Awake() {
		buttonController = GetComponent<GodAbilityButtonController>();
		cooldownController = GetComponent<AbilityCooldownController>();
	}
	
	private void Start() {
		uiCamera = tk2dCamera.CameraForLayer(LayerMask.NameToLayer("UIElements")).GetComponent<Camera>();
	}

	#region//==========================EVENTS==========================
	
	private void OnEnable() {	
		// Both a finished touch and a mouse press lead to OnInputBegan, so subclasses handle touch
		// and mouse through one position-based hook.
		GodAbilityManager.GameController.ScreenInputDispatcher.OnTouchEnded += OnTouchEnded;
		GodAbilityManager.GameController.ScreenInputDispatcher.EventMouseDown += OnInputBegan;
		
		Messenger<float>.AddListener("EventWaveStartedEarly", OnWaveStartedEarly);
		Messenger<bool>.AddListener("EventDisableCastingGodAbility", OnDisableCasting);
		Messenger.AddListener("EventPanningStarted", OnEventPanningStarted);
		Messenger.AddListener("EventPanningEnded", OnEventPanningEnded);
		
		buttonController.OnButtonSelected += OnButtonSelected;
		buttonController.OnButtonDeselected += OnButtonDeselected;
		cooldownController.OnCooldownEnd += OnCooldownEnd;
	}
	
	private void OnDisable() {
		// The dispatcher unsubscribe is skipped when no GameController is found; the Messenger and
		// sibling removals always run.
		if (GodAbilityManager.GameController != null) {
			GodAbilityManager.GameController.ScreenInputDispatcher.OnTouchEnded -= OnTouchEnded;
			GodAbilityManager.GameController.ScreenInputDispatcher.EventMouseDown -= OnInputBegan;
		}
		
		Messenger<float>.RemoveListener("EventWaveStartedEarly", OnWaveStartedEarly);
		Messenger<bool>.RemoveListener("EventDisableCastingGodAbility", OnDisableCasting);
		Messenger.RemoveListener("EventPanningStarted", OnEventPanningStarted);
		Messenger.RemoveListener("EventPanningEnded", OnEventPanningEnded);
		
		buttonController.OnButtonSelected -= OnButtonSelected;
		buttonController.OnButtonDeselected -= OnButtonDeselected;
		cooldownController.OnCooldownEnd -= OnCooldownEnd;
	}

	private void OnEventPanningStarted() {
		blockTouch = true;
	}
	
	private void OnEventPanningEnded() {
		blockTouch = false;
	}
	
	private void OnTouchEnded(Touch touch) { 
		OnInputBegan(touch.position);
	}
	
	public GodAbilityUpgrade GetAbilityData() { 
		// godAbilityData is assigned by the manager's UpdateData, so this returns null until a
		// config has been applied.
		if (godAbilityData == null) {
			return null;		
		}
		
		GAUpgradeLevel upgradeLevels = (Singleton<GameHandler>.Instance.UserSaveData.GetUpgradeLevel(godAbilityKey));
		return godAbilityData.GetUpgrade(upgradeLevels.currentLevel);
	}
	
	public virtual void CastAbility(Vector3 location, GodAbilityUpgrade abilityData) {}	
	
	public virtual void ReduceCooldown(float reduceTime) {
		// Reuses the early-wave path, so a reduction has effect only while a cooldown is running.
		OnWaveStartedEarly(reduceTime);
	}
	
	public void StartCooldown(float cooldown) {
		// With the cheat on, no cooldown starts, so the ability stays available right after a
		// cast.
		if (GodAbilityManager.EnableCheat) {
			return;			
		}
		
		isInCooldown = true;
		cooldownController.StartCooldown(cooldown);
	}
	
	public void CancelCooldown() {
		isInCooldown = false;
		cooldownController.StopCooldown();
	}
	
	protected virtual void OnCooldownEnd() {
		isInCooldown = false;
		if (OnCooledDown != null) {
			OnCooledDown();
		}
	}

	protected virtual void OnButtonSelected(GodAbilityButtonController button) {
		// A cooling ability cannot be armed, and no selected message is broadcast for it.
		if (isInCooldown) {
			return;
		}
		
		isReady = true;
		
		Messenger<string>.Broadcast("EventGodAbilitySelected", godAbilityKey, MessengerMode.DONT_REQUIRE_LISTENER);
	}
	
	protected virtual void OnButtonDeselected(GodAbilityButtonController button) {
		if (isInCooldown) {
			return;
		}
		
		isReady = false;
		
		Messenger<string>.Broadcast("EventGodAbilityCancelled", godAbilityKey, MessengerMode.DONT_REQUIRE_LISTENER);
	}
	
	protected virtual void OnInputBegan(Vector3 vec) {}
	
	protected virtual void OnWaveStartedEarly(float skippedTime) {
		if (isInCooldown) {
			// Listeners hear the skipped amount before the cooldown component advances by it.
			if (OnCooldownReduced != null) {
				OnCooldownReduced(godAbilityKey, skippedTime);
			}
			cooldownController.FastForwardCooldown(skippedTime);
		}
	}
	
	protected virtual void OnDisableCasting(bool value) {
		// A message value of true disables casting.
		canCast = !value;
	}
	#endregion
	//=================================DATA=================================
	
	public GodAbilityManager GodAbilityManager {
		get {
			// Caches the first manager found up the parent hierarchy; if none exists, the lookup
			// is retried on every access.
			if (godAbilityManager == null) {
				godAbilityManager = GetComponentInParent<GodAbilityManager>();
			}
			return godAbilityManager;
		}
	}
}
