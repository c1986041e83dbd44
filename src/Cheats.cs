/*
 * Toggles a cheats HUD when this object's tk2d UI item is clicked.
 */
using UnityEngine;

public class Cheats : MonoBehaviour {

    public GameObject cheatsHudPrefab;
    public bool enableCheat;

    private bool cheatsHudOpen = false;
    private GameObject hud;

	// Use this for initialization
	void Start () {
	    tk2dUIItem button = GetComponent<tk2dUIItem>();
        button.OnClickUIItem += OnToggleCheatsHud;
	}

    public void Toggle (bool open) {
        if (open == false) {
            cheatsHudOpen = false;
            if (hud != null) {
                hud.SetActive(false);
            }
        } else {
            cheatsHudOpen = true;
            if (hud == null) {
                // Created on the first open and afterwards only shown or hidden, so one instance
                // is reused; closing before any open touches no HUD.
                hud = Instantiate(cheatsHudPrefab) as GameObject;
            } else {
                hud.SetActive(true);
            }
        }
    }
	
    private void OnToggleCheatsHud(tk2dUIItem item) {
        Toggle(cheatsHudOpen == false);
    }
}
