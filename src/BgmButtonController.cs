/*
 * Binds a tk2d toggle button to the shared SoundStatus background-music flag: Start subscribes to
 * toggles and loads the flag into IsOn, and each toggle writes IsOn back.
 */
using UnityEngine;

public class BgmButtonController : MonoBehaviour {
    // Use this for initialization
    void Start() {
        tk2dUIToggleButton uiItem = GetComponent<tk2dUIToggleButton>();
        uiItem.OnToggle += OnToggle;
        uiItem.IsOn = Singleton<SoundStatus>.Instance.BgmOn;
    }

    // Update is called once per frame
    void Update() {

    }

    void OnEnable() {
        // On the first enable this runs before Start, so the on and off state objects follow the
        // button's own initial IsOn rather than the saved flag.
        Show();
    }

    private void OnToggle(tk2dUIToggleButton button) {
        Singleton<SoundStatus>.Instance.BgmOn = button.IsOn;
    }

    private void Show() {
        tk2dUIToggleButton button = GetComponent<tk2dUIToggleButton>();
        if(button == null)
            return;
        
        if(button.IsOn) {
            button.onStateGO.SetActive(true);
            button.offStateGO.SetActive(false);
        }
        else {
            button.offStateGO.SetActive(true);
            button.onStateGO.SetActive(false);
        }
    }
}
