/*
 * Settings toggle that asks its ancestors to slide the settings panel out when turned on and back
 * in when turned off, and resets openWifiPopup on every toggle.
 */
using UnityEngine;

public class SettingsButtonController : MonoBehaviour {

	public const string EVENT_SETTINGS_BUTTON_CLICKED = "EVENT_SETTINGS_BUTTON_CLICKED";
	public bool openWifiPopup = false;

	private bool isToggleOnStart = true;

	// Use this for initialization
	void Start () {
		tk2dUIToggleButton uiItem = GetComponent<tk2dUIToggleButton>();
    	uiItem.OnToggle += OnToggle;
		uiItem.IsOn = false;
		// isToggleOnStart stays true until the reset above, so a toggle raised by that reset, if
		// any, does not broadcast the clicked event.
		isToggleOnStart = false;
	}
	
	public void OnToggle (tk2dUIToggleButton button) {
		if(!isToggleOnStart) {
			Messenger.Broadcast(EVENT_SETTINGS_BUTTON_CLICKED, MessengerMode.DONT_REQUIRE_LISTENER);
		}

		if(button.IsOn) {
			SendMessageUpwards("AnimateSlideOut", SendMessageOptions.DontRequireReceiver);
		}
		else {
			SendMessageUpwards("AnimateSlideIn", SendMessageOptions.DontRequireReceiver);
		}

		openWifiPopup = false;
	}



}
