/*
 * Once at start, points every listed tk2d button at the camera on the object tagged UICamera.
 */
using UnityEngine;

public class UICameraSetter : UnityEngine.MonoBehaviour {
	public tk2dButton[] buttons;
	
	void Start() {
		var uiCamera = GameObject.FindGameObjectWithTag("UICamera");
		
		if (buttons != null) {
			foreach(tk2dButton btn in buttons) {
				btn.viewCamera = uiCamera.GetComponent<Camera>();
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
