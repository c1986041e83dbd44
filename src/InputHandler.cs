/*
 * Turns mouse input (in the Windows and macOS editor) or first-touch input (on iPhone) into
 * screen-position events broadcast through Messenger: began, held, moved, ended and double tap.
 * Each check drops input whose ray from UICamera or WorldCamera hits the UIElements layer.
 * LateUpdate runs the checks in a fixed order and then advances the hold and double-tap timers.
 * lastInputPosition, written by began and moved, is what hold detection measures against. On any
 * other platform no input is read.
 */
using UnityEngine;

public class InputHandler : MonoBehaviour {

	public Camera UICamera;
	public Camera WorldCamera;
	public float DoubleTapInterval = 0.5f;
	public float TapHeldInterval = 1.0f;
	
	private Vector3 lastInputPosition;
	private float doubleTapTimer;
	private float tapHeldTimer;
	private bool canHoldInput;
	private bool canDoubleTap;
	
	private void Start(){
	}
	
	// Update is called once per frame
	void LateUpdate () {
		// Held runs before moved, so the hold check compares against the position stored on the
		// previous frame, before moved updates it.
		CheckForInputBegan();
		CheckForInputHeld();
		CheckForInputMoved();
		CheckForInputEnded();
		
		// doubleTapTimer keeps growing while canDoubleTap is true; tapHeldTimer grows only between
		// an accepted began and an accepted end.
		if ( canDoubleTap == true ){
			doubleTapTimer += Time.deltaTime;
		}
		
		if ( canHoldInput == true ){
			tapHeldTimer += Time.deltaTime;
		}
	}
	
	private void CheckForInputBegan(){
		bool inputBegan = false;
		Vector3 inputPosition = Vector3.zero;
		
		// PC
		if ( Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor ){
			if ( Input.GetMouseButtonDown(0) ){
				inputBegan = true;
				inputPosition = Input.mousePosition;
			}
		}
		
		// Mobile
		if ( Application.platform == RuntimePlatform.IPhonePlayer ){
			if ( Input.touchCount > 0 ){
				// Only touch 0 is read; further fingers are ignored.
				if ( Input.GetTouch(0).phase == TouchPhase.Began ){
					inputBegan = true;
					inputPosition = Input.GetTouch(0).position;
				}
			}
		}
		
		if( inputBegan == false ){
			return;
		}
		
		// Check for UI hit
		if ( UICamera != null ){
			if ( WillHitUIElements(inputPosition,UICamera) == true ){
				return;
			}
		}
		
		// Check for World hit
		if ( WillHitUIElements(inputPosition,WorldCamera) == true ){
			return;
		}
		
		// Start tapHeld counter
		canHoldInput = true;

		Messenger<Vector3>.Broadcast("EventInputBeganAtLocationOnScreen",inputPosition,MessengerMode.DONT_REQUIRE_LISTENER);
		
		// Latest position
		lastInputPosition = inputPosition;
	}
	
	private void CheckForInputEnded(){
		bool inputFinished = false;
		Vector3 inputPosition = Vector3.zero;
		
		// PC
		if ( Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor ){
			if ( Input.GetMouseButtonUp(0) ){
				inputFinished = true;
				inputPosition = Input.mousePosition;
			}
		}
		
		// Mobile
		if ( Application.platform == RuntimePlatform.IPhonePlayer ){
			if ( Input.touchCount > 0 ){
				if ( Input.GetTouch(0).phase == TouchPhase.Ended ){
					inputFinished = true;
					inputPosition = Input.GetTouch(0).position;
				}
			}
		}
		
		if( inputFinished == false ){
			return;
		}
		
		// Check for UI hit
		if ( UICamera != null ){
			if ( WillHitUIElements(inputPosition,UICamera) == true ){
				return;
			}
		}
		
		// Check for World hit
		if ( WillHitUIElements(inputPosition,WorldCamera) == true ){
			return;
		}
		
		// Stop tapHeld counter
		canHoldInput = false;
		tapHeldTimer = 0.0f;
		
		// Double-tap handling, e.g. with DoubleTapInterval 0.5: a first release broadcasts ended
		// and restarts the timer; a second release 0.3 s later broadcasts double tap and disarms;
		// a second release after 0.7 s counts as a fresh single end and restarts the timer.
		if ( canDoubleTap == false ){
			canDoubleTap = true;
			doubleTapTimer = 0;
			Messenger<Vector3>.Broadcast("EventInputEndedAtLocationOnScreen",inputPosition,MessengerMode.DONT_REQUIRE_LISTENER);
		} else if ( canDoubleTap == true && doubleTapTimer <= DoubleTapInterval ){
			canDoubleTap = false;
			Messenger<Vector3>.Broadcast("EventInputDoubleTapAtLocationOnScreen",inputPosition,MessengerMode.DONT_REQUIRE_LISTENER);
		} else {
			canDoubleTap = true;
			doubleTapTimer = 0;
			Messenger<Vector3>.Broadcast("EventInputEndedAtLocationOnScreen",inputPosition,MessengerMode.DONT_REQUIRE_LISTENER);
		}
	}
	
	private void CheckForInputMoved(){
		bool inputFinished = false;
		Vector3 inputPosition = Vector3.zero;
		
		// PC
		if ( Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor ){
			if ( Input.GetMouseButton(0) ){
				inputFinished = true;
				inputPosition = Input.mousePosition;
			}
		}
		
		// Mobile
		if ( Application.platform == RuntimePlatform.IPhonePlayer ){
			// Requires exactly one touch, whose Moved phase triggers the event.
			if ( Input.touchCount < 2 && Input.touchCount > 0 ){
				if ( Input.GetTouch(0).phase == TouchPhase.Moved || Input.touchCount == 2 && Input.GetTouch(1).phase == TouchPhase.Moved ){
					inputFinished = true;
					inputPosition = Input.GetTouch(0).position;
				}
			}
		}
		
		if( inputFinished == false ){
			return;
		}
		
		// Check for UI hit
		if ( UICamera != null ){
			if ( WillHitUIElements(inputPosition,UICamera) == true ){
				return;
			}
		}
		
		// Check for World hit
		if ( WillHitUIElements(inputPosition,WorldCamera) == true ){
			return;
		}
		
		// Won't do anything if the position is same as last time
		if ( lastInputPosition.Equals(inputPosition) == true ) {
			return;
		}
		
		Messenger<Vector3>.Broadcast("EventInputMovedAtLocationOnScreen",inputPosition,MessengerMode.DONT_REQUIRE_LISTENER);
		lastInputPosition = inputPosition;
	}

	private void CheckForInputHeld(){
		bool inputFinished = false;
		Vector3 inputPosition = Vector3.zero;
		
		// PC
		if ( Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor ){
			if ( Input.GetMouseButton(0) ){
				inputFinished = true;
				inputPosition = Input.mousePosition;
			}
		}
		
		// Mobile
		if ( Application.platform == RuntimePlatform.IPhonePlayer ){
			if ( Input.touchCount > 0 ){
				// A moving touch still counts as held; the 5-unit nearness check below decides
				// whether the hold continues.
				if ( Input.GetTouch(0).phase == TouchPhase.Stationary || Input.GetTouch(0).phase == TouchPhase.Moved ){
					inputFinished = true;
					inputPosition = Input.GetTouch(0).position;
				}
			}
		}
		
		if( inputFinished == false ){
			return;
		}
		
		// Check for UI hit
		if ( UICamera != null ){
			if ( WillHitUIElements(inputPosition,UICamera) == true ){
				return;
			}
		}
		
		// Check for World hit
		if ( WillHitUIElements(inputPosition,WorldCamera) == true ){
			return;
		}
		
		// Reset hold counter if input not near last
		if ( Vector2DHelper.Is2DLocationNear(inputPosition,lastInputPosition,5.0f) == false ){
			tapHeldTimer = 0.0f;
		}
		
		// Tap Held
		if ( Vector2DHelper.Is2DLocationNear(inputPosition,lastInputPosition,5.0f) == true && tapHeldTimer >= TapHeldInterval ){
			Messenger<Vector3>.Broadcast("EventInputHeldAtLocationOnScreen",inputPosition,MessengerMode.DONT_REQUIRE_LISTENER);
		}
	}
	
	/// <summary>
	/// Converts the screen point to a world point of the given camera and casts up to 10000 units
	/// along the camera's forward. Returns whether any collider on the UIElements layer is hit.
	/// </summary>
	private bool WillHitUIElements(Vector3 screenPosition,Camera activeCamera){
		// World coordinate from screen position
		Vector3 mouseWorldPos = activeCamera.ScreenToWorldPoint(screenPosition);
		
		// Raycast from the world position
		Ray ray = new Ray(mouseWorldPos, activeCamera.transform.TransformDirection(Vector3.forward));	
		RaycastHit hit;
		
		// Raycast to particular layer
		int layerMask = 1 << LayerMask.NameToLayer("UIElements");
		// hit stays default when nothing is struck, so a null collider means no hit.
		Physics.Raycast(ray,out hit,10000,layerMask);
		
		// If hit, return true
		if ( hit.collider != null ){
			return true;
		}
		
		// Nothing found, return false
		return false;
	}
}
