/*
 * Ring of cave build buttons that opens around a circle graphic, one button per CaveLevel in
 * caveData. Open builds or reuses pooled buttons through UpdateButtons and spaces them evenly on a
 * circle of the given radius. AnimateOpen then tweens the buttons out from the centre while the
 * circle scales from 0 to 1. Clicks stay disabled until the circle's scale tween completes;
 * OnOpenCompleted then sets isOpen, enables clicks and raises OnOpened. Close disables clicks and
 * reverses the tweens, and OnCloseCompleted clears isOpen. Currency setters recheck each active
 * button's affordability, and a click reaches OnBuildCave with that button's caveKey.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class BuildCaveUIController : MonoBehaviour {

	public const string EventOpened = "BuildCaveUIController.EventOpened";
	public const string EventClosed = "BuildCaveUIController.EventClosed";
	public const string EventBuildButtonClicked = "BuildCaveUIController.EventBuildButtonClicked";
	
	/// <summary>
	/// Write-only setters; each change rechecks the active buttons against the price and currency
	/// already stored on each button, without rebuilding them.
	/// </summary>
	public int CurrentFlowers { set {
			currentFlowers = value;
			UpdateButtonsAvailability();
		} }
	public int CurrentPebbles { set {
			currentPebbles = value;
			UpdateButtonsAvailability();
		}}
	
	public CaveLevel[] CaveData { get { return caveData; }
		set {
			// While the ring is closed, new data is only stored, and the buttons are built at the
			// next Open.
			caveData = value;
			// Update the view if its open as live data has just come in and we need to reflect the potential changes.
			if (caveData != null && isOpen) {
				UpdateButtons();
				// UpdateButtons puts every button back at the centre, so PositionButtons has to
				// follow to snap them to their spots without a tween.
				PositionButtons();
			}
		}
	}
	
	public bool IsOpen { get { return isOpen; } }

	private bool isOpen;
	
	private CaveLevel[] caveData;
	/// <summary>
	/// Pool with one instance per cave key, reused across opens and data updates rather than
	/// destroyed.
	/// </summary>
	private Dictionary<string, GameObject> caveButtonInstances;
	private Dictionary<string, GameObject> caveButtonPrefabs;

	private int currentFlowers;
	private int currentPebbles;

	#region Events
	
	public Action OnOpened;
	public Action OnClosed;
	public Action<string> OnBuildCave;
	
	#endregion
	
	public BuildCaveButtonPrefab[] buildCaveButtonPrefabs;

	public GameObject buildCaveUICircle;
	
	// Distance from the center to place the cave selection buttons
	public float radius;

	public bool forceDisable;

	/// <summary>
	/// Rebuilt by every UpdateButtons run; AnimateOpen and PositionButtons read from it by cave
	/// key.
	/// </summary>
	private Dictionary<string, Vector2> caveButtonsDesignatedPositions;

	public float tweenTime = 0.5f;
	
	/// <summary>
	/// Only the buttons for the current caveData; clicks and availability changes apply to these
	/// alone.
	/// </summary>
	private List<BuildCaveButtonController> activeCaveButtons;

	#region Unity Lifecycle
	
	// Use this for initialization
	void Awake () {
		caveButtonInstances = new Dictionary<string, GameObject>();
		caveButtonPrefabs = new Dictionary<string, GameObject>();
		caveButtonsDesignatedPositions = new Dictionary<string, Vector2>();

		// Start the build cave button pieces off scaled down (1 point).
		buildCaveUICircle.transform.localScale = new Vector2(0f, 0f);
		
		foreach (BuildCaveButtonPrefab prefab in buildCaveButtonPrefabs) {
			// A duplicate caveKey in buildCaveButtonPrefabs makes Dictionary.Add throw here.
			caveButtonPrefabs.Add(prefab.caveKey, prefab.prefab);
		}
		activeCaveButtons = new List<BuildCaveButtonController>();
	}
	
	void Start () {
		
	}
	
	private void OnEnable()
	{
	}

	private void OnDisable()
	{
		// Hides every pooled button, including ones the current data no longer uses.
		foreach(GameObject caveButtonInstance in caveButtonInstances.Values) {
			caveButtonInstance.SetActive(false);
		}
	}

	#endregion

	// Open Cave UI
	public void Open() {
		// With no data, Open does nothing: no tweens and no events.
		if (caveData == null) {
			// Missing data because the response hasnt come in yet.
			return;
		}
		UpdateButtons();
		// Clicks stay off during the opening tween; OnOpenCompleted turns them on.
		EnableButtonClicks(false);
		AnimateOpen();

		// Messaging
		Messenger<BuildCaveUIController>.Broadcast("EventCaveSlotControlsOpened", this, MessengerMode.DONT_REQUIRE_LISTENER);
	}
	
	// Close Cave UI
	public void Close() {
		// Turned off right away so no build can start while the ring is closing.
		EnableButtonClicks(false);
		AnimateClose();

		// Messaging
		Messenger<BuildCaveUIController>.Broadcast("EventCaveSlotControlsClosed", this, MessengerMode.DONT_REQUIRE_LISTENER);
	}

	public void SetEnableCaveButton(string caveKey, bool enable) {
		// Keys without a pooled instance are ignored; the value set here is overwritten by the
		// next currency change or UpdateButtons.
		if(caveButtonInstances.ContainsKey(caveKey)) {
			GameObject caveButtonInstance = caveButtonInstances[caveKey];
			BuildCaveButtonController controller = caveButtonInstance.GetComponent<BuildCaveButtonController>();
			controller.Available = enable;
		}
	}
	
	public void EnableButtonClicks(bool enable)
	{
		foreach(BuildCaveButtonController controller in activeCaveButtons) {
			controller.EnableClick(enable);
		}
	}
	
	private void UpdateButtons() {
		if (caveData == null) {
			// Missing data because the response hasnt come in yet.
			return;
		}
		caveButtonsDesignatedPositions.Clear();
		// The first button sits at angle PI/2 and each next one is 2*PI/n further on; with 4 caves
		// the angles are PI/2, PI, 3PI/2 and 2PI.
		float angleOffset = Mathf.PI/2;
		float angle = 2 * Mathf.PI / caveData.Length;
		Vector2 centerPoint = Vector2.zero;

		// Only buttons for the current data are tracked, so stale pooled buttons are never
		// re-enabled or re-priced. Previous buttons are hidden first; GetCaveButton reactivates
		// the ones the current data uses.
		foreach (BuildCaveButtonController previousButton in activeCaveButtons) {
			previousButton.gameObject.SetActive(false);
		}
		activeCaveButtons.Clear();
		foreach (CaveLevel data in caveData) {
			// A cave key that has no entry in the prefab map makes GetCaveButton throw
			// KeyNotFoundException.
			GameObject caveButtonInstance = GetCaveButton(data.CaveKey);
			
			// Calculations for position
			Vector2 point = Vector2DHelper.PointInCircle(radius, angleOffset, centerPoint);
			// A duplicate CaveKey in caveData makes this Add throw.
			caveButtonsDesignatedPositions.Add(data.CaveKey, point);
			angleOffset = angleOffset + angle;

			BuildCaveButtonController caveButtonController = caveButtonInstance.GetComponent<BuildCaveButtonController>();
			// Price and CostType are stored on the button so UpdateButtonsAvailability can later
			// recheck them without caveData.
			caveButtonController.Price = data.CostAmount;
			caveButtonController.CostType = data.CostType;

			activeCaveButtons.Add(caveButtonController);

			// Business Logic for button states
			// 1. Available/Pebbles
			// 2. Available/Flowers
			// 3. Locked/Pebbles
			// 4. Locked/Flowers
			if (data.CostType == CurrencyType.Pebbles) {
				// Example: a cave costing 50 pebbles is available with 50 pebbles and locked with
				// 49. Any other currency type leaves Available unchanged.
				if (currentPebbles >= data.CostAmount) {
					caveButtonController.Available = true;
				} else {
					caveButtonController.Available = false;
				}
			} else if (data.CostType == CurrencyType.Flowers) {
				if (currentFlowers >= data.CostAmount) {
					caveButtonController.Available = true;
				} else {
					caveButtonController.Available = false;
				}
			}
		}
	}

	private void UpdateButtonsAvailability() {
		foreach (BuildCaveButtonController controller in activeCaveButtons) {
			// Business Logic for button states
			// 1. Available/Pebbles
			// 2. Available/Flowers
			// 3. Locked/Pebbles
			// 4. Locked/Flowers
			if (controller.CostType == CurrencyType.Pebbles) {
				if (currentPebbles >= controller.Price) {
					controller.Available = true;
				} else {
					controller.Available = false;
				}
			} else if (controller.CostType == CurrencyType.Flowers) {
				if (currentFlowers >= controller.Price) {
					controller.Available = true;
				} else {
					controller.Available = false;
				}
			}
		}
	}

	/// <summary>
	/// Reuses the pooled instance for the key or builds one from its prefab. OnBuild is attached to
	/// a new instance, and to a pooled one only if it has no handler, so a click is not reported
	/// twice.
	/// </summary>
	private GameObject GetCaveButton(string caveKey) {
		// Does the button instance exist?
		GameObject button;
		if (caveButtonInstances.ContainsKey(caveKey)) {
			button = caveButtonInstances[caveKey];
			button.SetActive(true);
			if (button.GetComponent<BuildCaveButtonController>().OnButtonClicked == null) {
				button.GetComponent<BuildCaveButtonController>().OnButtonClicked += OnBuild;
			}
		} else {
			button = Instantiate(caveButtonPrefabs[caveKey]);
			button.transform.parent = transform;
			BuildCaveButtonController controller = button.GetComponent<BuildCaveButtonController>();
			controller.OnButtonClicked += OnBuild;
			caveButtonInstances.Add(caveKey, button);
		}
		// Reset to the centre so the open tween starts from the middle of the circle.
		button.transform.localPosition = Vector3.zero;
		return button;
	}

	/// <summary>
	/// Snaps each button to its spot at once, with no tween.
	/// </summary>
	private void PositionButtons() {
		foreach (CaveLevel data in caveData) {
			caveButtonInstances[data.CaveKey].transform.localPosition = caveButtonsDesignatedPositions[data.CaveKey];
		}
	}
	
	#region Animations

	private void AnimateClose() {
		foreach (CaveLevel data in caveData) {
			GameObject caveButtonInstance = caveButtonInstances[data.CaveKey];
			TweenController tweenController = caveButtonInstance.GetComponent<TweenController>();
			// Only the circle's scale tween reports completion; the button moves have no callback.
			tweenController.MoveLocal(Vector2.zero, tweenTime);
		}

		TweenController circleTweenController = buildCaveUICircle.GetComponent<TweenController>();
		// Assigned, not added, so the completion handler set by the latest open or close is the
		// only one that runs; Rescale also stops any rescale still in progress.
		circleTweenController.OnTweenScaleCompleted = OnCloseCompleted;
		circleTweenController.Rescale(new Vector2(0f, 0f), tweenTime);
	}

	private void AnimateOpen() {
		foreach (CaveLevel data in caveData) {
			GameObject caveButtonInstance = caveButtonInstances[data.CaveKey];
			Vector2 positionPoint = caveButtonsDesignatedPositions[data.CaveKey];

			TweenController tweenController = caveButtonInstance.GetComponent<TweenController>();
			tweenController.MoveLocal(positionPoint, tweenTime);
		}

		TweenController circleTweenController = buildCaveUICircle.GetComponent<TweenController>();
		// Scale 1 is reached only when the tween completes, and that completion is what marks the
		// ring as open.
		circleTweenController.OnTweenScaleCompleted = OnOpenCompleted;
		circleTweenController.Rescale(new Vector2(1f, 1f), tweenTime);
	}

	#endregion
	
	private void OnOpenCompleted() {
		// isOpen turns true only now, so CaveData updates during the opening tween do not
		// reposition buttons.
		isOpen = true;
		if (OnOpened != null) {
			OnOpened();
		}

		EnableButtonClicks(true);
		
		// Messaging
		MessagingExtension.BroadcastGlobal(gameObject, EventOpened, this);
	}

	private void OnCloseCompleted() {
		// Messaging
		MessagingExtension.BroadcastGlobal(gameObject, EventClosed, this);
		isOpen = false;
		if (OnClosed != null) {
			OnClosed();
		}
	}
		
	private void OnBuild(BuildCaveButtonController button)
	{
		// Messaging
		MessagingExtension.BroadcastGlobal(gameObject, EventBuildButtonClicked, this, button.caveKey);
		if (OnBuildCave != null) {
			OnBuildCave(button.caveKey);
		}
	}
}
