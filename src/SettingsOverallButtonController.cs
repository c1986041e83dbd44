/*
 * Lets a separate close button fold the settings panel: on click, if the settings toggle is on, it
 * sends AnimateSlideIn upward and switches the toggle off; otherwise nothing happens.
 */
using UnityEngine;

public class SettingsOverallButtonController : MonoBehaviour {
	
	public GameObject CloseButton;
	public GameObject SettingsButton;
	public GameObject[] OtherUIButtons;
	
	// Use this for initialization
	void Start () {
		tk2dUIItem uiItem = CloseButton.GetComponent<tk2dUIItem>();
		uiItem.OnClick += OnCloseButtonClicked;
	}

	void OnCloseButtonClicked () {
		
		tk2dUIToggleButton settingsButtonToggle = SettingsButton.GetComponent<tk2dUIToggleButton>();
		
		if(settingsButtonToggle.IsOn) {
			SendMessageUpwards("AnimateSlideIn", SendMessageOptions.DontRequireReceiver);
			settingsButtonToggle.IsOn = false;
		}
	}
}
