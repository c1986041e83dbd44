/*
 * Drives a two-step start-wave button: the first click shows the wave info popup and indicator
 * glow and arms the button, and a click while armed hides the popup and starts the next wave
 * through the scene's GameController. Pressing elsewhere, panning or application pause disarm it
 * and hide popup and glow; a wave start disarms it and hides only the popup. Update also turns
 * touches that begin on the button behind another collider into a press and click. Clicks and
 * presses are ignored while Time.timeScale is 0.
 */
using UnityEngine;
using System.Collections;

public class SpawnWaveController : MonoBehaviour {
	
	public WaveIndicatorController waveIndicatorController;
	private GameController gameController;
	
	private bool canCallStartWave;

	public delegate void SpawnWaveControllerDelegate();
	public SpawnWaveControllerDelegate ShowWaveInfoPopup;
	public SpawnWaveControllerDelegate HideWaveInfoPopup;
	
	/// <summary>
	/// True from a press on the button until its release or click, so a release that belongs to the
	/// button's own press does not disarm it.
	/// </summary>
	private bool buttonDown;
	private bool canCheckTouch = true;

	private tk2dButton button;

	// Use this for initialization
	void Start () {

		gameController = (GameController) FindObjectOfType(typeof(GameController));
		button = GetComponent<tk2dButton>();
		button.ButtonPressedEvent += OnStartWaveClicked;
		button.ButtonDownEvent += OnButtonDown;
		button.ButtonUpEvent += OnButtonUp;
	}

	void OnEnable () {
		Messenger.AddListener("EventPanningStarted", OnPan);
		Messenger<Wave>.AddListener("EventWaveStarted", OnWaveStarted);
	}

	void OnDisable () {
		Messenger.RemoveListener("EventPanningStarted", OnPan);
		Messenger<Wave>.RemoveListener("EventWaveStarted", OnWaveStarted);
	}

	void OnDestroy () {
		Messenger.Broadcast("EventMonsterSpawnWaveIconDeselected", MessengerMode.DONT_REQUIRE_LISTENER);
	}

	/// <summary>
	/// True when the pointer's nearest raycast hit is another collider, and also on a device with
	/// no touch in progress; false when this object is hit first or nothing is hit. Editors use the
	/// mouse, devices the first touch.
	/// </summary>
	private bool IsIndicatorBlocked() {
		Ray ray;
		
		if(Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
			ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		else if(Input.touchCount > 0)
		{
			ray = Camera.main.ScreenPointToRay(Input.GetTouch(0).position);
		}
		else
			return true;
		
		RaycastHit hit;
		if(Physics.Raycast (ray, out hit)) {
			if(hit.collider.gameObject.Equals(gameObject))
				return false;
			else
				return true;
		}	
		else
			return false;
	}

	/// <summary>
	/// Runs only when another collider is nearest; RaycastAll also returns hits behind it, so a
	/// touch beginning over this button is still found, pressed by hand, and then polled until
	/// release.
	/// </summary>
	private void LookForTouchInputBegan() {
		if(!IsIndicatorBlocked())
			return;
		
		if(Input.touchCount > 0)
		{
			Touch touchSource = Input.GetTouch(0);
			if(touchSource.phase == TouchPhase.Began) {
				Ray ray = Camera.main.ScreenPointToRay(touchSource.position);
				
				RaycastHit[] hits;
				hits = Physics.RaycastAll(ray);
				
				foreach(RaycastHit hit in hits) {
					if(hit.collider.gameObject.Equals(gameObject))
					{
						OnButtonDown(button);
						InvokeRepeating("CheckTouchPhase", 0f, Time.deltaTime);
						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// Once every finger is lifted, the manual press becomes a release followed by a click,
	/// wherever the finger ended up.
	/// </summary>
	private void CheckTouchPhase() {
		if(Input.touchCount == 0) {
			OnButtonUp(button);
			OnStartWaveClicked(button);
			CancelInvoke("CheckTouchPhase");
		}
	}

	// Update is called once per frame
	void Update () {

		LookForTouchInputBegan();

		if(!canCheckTouch)
			return;

		// Watches the first touch past its Began phase until that finger ends; other touches are
		// ignored until the watch finishes.
		if(Input.multiTouchEnabled)
		{	
			for (int i = 0; i < Input.touchCount; ++i) 
			{
				Touch touchSource = Input.GetTouch(i);
				
				if(touchSource.phase != TouchPhase.Began)
				{
					StartCoroutine(HandleTouch(touchSource.fingerId));
					canCheckTouch = false;
					break;
				}
			}
		}
		else
		{
			if(Input.GetMouseButtonUp(0)) {
				if(buttonDown)
					return;

				if(HideWaveInfoPopup != null)
					HideWaveInfoPopup();
				waveIndicatorController.HideGlow ();
				canCallStartWave = false;
			}
		}

	}

	/// <summary>
	/// Checks once per frame; a release while the button is down just ends the watch, any other
	/// release disarms. canCheckTouch is restored on exit so Update can watch a new touch.
	/// </summary>
	private IEnumerator HandleTouch(int fingerId) {
		bool done = false;
		
		while(!done)
		{
			for (int i = 0; i < Input.touchCount; ++i) 
			{
				Touch touchSource = Input.GetTouch(i);
				
				if(touchSource.fingerId == fingerId) {
					
					if(touchSource.phase == TouchPhase.Ended || touchSource.phase == TouchPhase.Canceled)
					{
						if(buttonDown) {
							done = true;
							break;
						}

						if(HideWaveInfoPopup != null)
							HideWaveInfoPopup();
						waveIndicatorController.HideGlow ();
						done = true;
						canCallStartWave = false;
						break;
					}
				}
			}
			yield return null;
		}
		
		canCheckTouch = true;
	}

	private void OnPan () {
		if(HideWaveInfoPopup != null)
			HideWaveInfoPopup();
		canCallStartWave = false;
		waveIndicatorController.HideGlow();
	}

	private void OnWaveStarted (Wave wave) {
		if(HideWaveInfoPopup != null)
			HideWaveInfoPopup();
		canCallStartWave = false;
	}

	private void OnStartWaveClicked (tk2dButton button) {
		if(Time.timeScale == 0f)
			return;
		if (canCallStartWave) {
			if(HideWaveInfoPopup != null)
				HideWaveInfoPopup();
			gameController.MonsterWaveHandler.StartNextWave ();
			canCheckTouch = true;
		} else {
			if(ShowWaveInfoPopup != null)
				ShowWaveInfoPopup();
			waveIndicatorController.ShowGlow ();
			canCallStartWave = true;
		}
		buttonDown = false;
	}

	private void OnButtonDown (tk2dButton button) {
		if(Time.timeScale == 0f)
			return;

		Messenger.Broadcast("EventMonsterSpawnWaveIconSelected");
		buttonDown = true;
	}
	
	private void OnButtonUp (tk2dButton button) {
		if(Time.timeScale == 0f)
			return;

		Messenger.Broadcast("EventMonsterSpawnWaveIconDeselected", MessengerMode.DONT_REQUIRE_LISTENER);
		buttonDown = false;
	}
	
	void OnApplicationPause(bool pause)
	{
		if(pause)
		{
			if(HideWaveInfoPopup != null)
				HideWaveInfoPopup();
			canCallStartWave = false;
			waveIndicatorController.HideGlow ();
		}
	}

}
