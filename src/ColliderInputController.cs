/*
 * Turns a release of the mouse in the Unity editor, or of the first touch on iPhone, into messages
 * sent up the hierarchy. OnColliderClicked is sent if the world-space point lies inside this
 * object's collider, otherwise OnColliderNotClicked. A hit starts a cooldown of inputInterval
 * seconds during which input is ignored. Input is also ignored while time scale is zero or
 * CanAcceptTouch is false, and other platforms produce no messages.
 */
using UnityEngine;
using System.Collections;

public class ColliderInputController : MonoBehaviour {

    public float inputInterval = 0.3f;

    private bool isCooldown;
    private bool canAcceptTouch = true;

    #region mono behaviour
	// Use this for initialization
	void Start () {
	
	}

    void OnEnable () {
        // Coroutines stop when the GameObject is deactivated, so a cooldown cut short would leave
        // isCooldown stuck true without this reset.
        isCooldown = false;
    }
	
	// Update is called once per frame
	void Update () {
        if (Time.timeScale == 0) {
            return;
        }
        
        if (CanAcceptTouch == false || isCooldown == true) { return; }
        
        if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor) {
            if (Input.GetMouseButtonUp(0)) {
                Vector3 convertedPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                if (ColliderHitDetection2D.IsInside(GetComponent<Collider>(), convertedPosition)) {
                    SendMessageUpwards("OnColliderClicked", SendMessageOptions.DontRequireReceiver);
                    StartCoroutine(Cooldown());
                } else {
                    // Misses start no cooldown, so repeated misses are each reported.
                    SendMessageUpwards("OnColliderNotClicked", SendMessageOptions.DontRequireReceiver);
                }
            }
        } else if (Application.platform == RuntimePlatform.IPhonePlayer) {
            if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Ended) {
                Vector3 convertedPosition = Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position);
                if (ColliderHitDetection2D.IsInside(GetComponent<Collider>(), convertedPosition)) {
                    SendMessageUpwards("OnColliderClicked", SendMessageOptions.DontRequireReceiver);
                    StartCoroutine(Cooldown());
                } else {
                    SendMessageUpwards("OnColliderNotClicked", SendMessageOptions.DontRequireReceiver);
                }
            }
        } 
	}
    #endregion

	IEnumerator Cooldown () {
        isCooldown = true;
        yield return new WaitForSeconds(inputInterval);
        isCooldown = false;
    }

    public bool CanAcceptTouch {
        get {
            return canAcceptTouch;
        }
        
        set {
            // The setter also switches the BoxCollider on or off, so it needs one on this object.
            canAcceptTouch = value;
            if (canAcceptTouch == true) {
                BoxCollider collider = GetComponent<BoxCollider>();
                collider.enabled = true;
            } else {
                BoxCollider collider = GetComponent<BoxCollider>();
                collider.enabled = false;
            }
        }
    }
}
