/*
 * Binds a toggle button to the shared SoundStatus SFX flag: Start subscribes and loads the flag
 * into IsOn, toggles write it back, and OnEnable sets the on and off state objects to match IsOn.
 */
using UnityEngine;

public class SfxButtonController : MonoBehaviour {
	// Use this for initialization
	void Start () {
		tk2dUIToggleButton uiItem = GetComponent<tk2dUIToggleButton>();
		uiItem.OnToggle += OnToggle;

      	uiItem.IsOn = Singleton<SoundStatus>.Instance.SfxOn;
	}

  	void OnEnable () {
        Show();
    }
	
	private void OnToggle (tk2dUIToggleButton button) {
		Singleton<SoundStatus>.Instance.SfxOn = button.IsOn;
	}

    private void Show () {
		tk2dUIToggleButton button = GetComponent<tk2dUIToggleButton>();
		
      	if(button.IsOn)
      	{
			button.onStateGO.SetActive(true);
      		button.offStateGO.SetActive(false);
      	}
      	else
      	{
      		button.offStateGO.SetActive(true);
      		button.onStateGO.SetActive(false);
      	}
    }
}
