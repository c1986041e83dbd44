/*
 * Hides this object's descendants while any popup named in listen is open, by setting the alpha of
 * their tk2d sprites and text meshes to zero and disabling their box and sphere colliders. It
 * listens for the Messenger popup-added and popup-removed events only while enabled. hiddenCount
 * counts matching opens, so overlapping popups keep everything hidden until the last one closes,
 * when Show restores full alpha and re-enables the colliders.
 */
using UnityEngine;

public class ObjectAlphaHider : MonoBehaviour {
	
	public string[] listen;
	/// <summary>
	/// Matching popup-added events not yet balanced by a removal; the guard in OnUIPopupRemoved
	/// ignores a removal that arrives with no earlier add, so the count never goes below zero.
	/// </summary>
	private int hiddenCount = 0;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	void OnEnable () {
		Messenger<string>.AddListener("EventUIPopupAdded", OnUIPopupAdded);
		Messenger<string>.AddListener("EventUIPopupRemoved", OnUIPopupRemoved);
	}
	
	void OnDisable () {
		Messenger<string>.RemoveListener("EventUIPopupAdded", OnUIPopupAdded);
		Messenger<string>.RemoveListener("EventUIPopupRemoved", OnUIPopupRemoved);
	}

	void Hide (GameObject go) {
		// Walks every descendant depth first; the root object itself is left unchanged, only its
		// children and their subtrees.
		foreach(Transform child in go.transform) {
			ToggleSprite(child, 0.0f);
			ToggleBoxCollider(child, false);
			ToggleSphereCollider(child, false);
			ToggleTextMesh(child, 0f);
			Hide(child.gameObject);
		}
	}

	void Show (GameObject go) {
		foreach(Transform child in go.transform) {
			ToggleSprite(child, 1.0f);
			ToggleBoxCollider(child, true);
			ToggleSphereCollider(child, true);
			ToggleTextMesh(child, 1f);
			Show(child.gameObject);
		}
	}
	
	void ToggleBoxCollider (Transform child, bool enabled) {
		BoxCollider childCollider = child.GetComponent<BoxCollider>();
		if(childCollider != null)
			childCollider.enabled = enabled;
	}
	
	void ToggleSphereCollider (Transform child, bool enabled) {
		SphereCollider childCollider = child.GetComponent<SphereCollider>();
		if(childCollider != null)
			childCollider.enabled = enabled;
	}
	
	void ToggleSprite (Transform child, float a) {
		tk2dSprite childSprite = child.GetComponent<tk2dSprite>();
		if(childSprite != null) {
			childSprite.color = new Color(childSprite.color.r, childSprite.color.g, childSprite.color.b, a);
		}	
	}
	
	void ToggleTextMesh (Transform child, float a) {
		tk2dTextMesh childTextMesh = child.GetComponent<tk2dTextMesh>();
		if(childTextMesh != null) {
			childTextMesh.color = new Color(childTextMesh.color.r, childTextMesh.color.g, childTextMesh.color.b, a);
		}	
	}
	
	void OnUIPopupAdded (string uiName) {
		foreach(string listensTo in listen) {
			if(uiName.Equals(listensTo)) {
				hiddenCount++;
				Hide(gameObject);
			}
		}
	}
	
	void OnUIPopupRemoved (string uiName) {
		foreach(string listensTo in listen) {
			if(uiName.Equals(listensTo) && hiddenCount > 0) {
				hiddenCount--;
				// Shows again only once no listened popup that hid it is still open.
				if(hiddenCount == 0) {
					Show(gameObject);
				}
			}
		}
	}
	
}
