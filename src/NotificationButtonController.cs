/*
 * Keeps a toggle button in step with the allowNotification PlayerPrefs int, read on enable, where
 * only 1 means on, and written as 1 or 0 on each toggle.
 */
using UnityEngine;

public class NotificationButtonController : MonoBehaviour {

    public tk2dUIToggleButton button;

    private void OnEnable() {
        button.OnToggle += OnToggle;

        int soundOn = PlayerPrefs.GetInt("allowNotification");
        button.IsOn = (soundOn == 1) ? true : false;
    }

    private void OnDisable() {
        button.OnToggle -= OnToggle;
    }

    private void OnToggle(tk2dUIToggleButton button) {
        PlayerPrefs.SetInt("allowNotification", (button.IsOn) ? 1 : 0);
    }

}
