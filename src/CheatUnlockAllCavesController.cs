/*
 * One button click unlocks every cave in the current config that the level manager reports as
 * locked, then saves the user data.
 */
using UnityEngine;

public class CheatUnlockAllCavesController : MonoBehaviour {

    private GameController gameController;
    private bool unlocked;

	// Use this for initialization
	void Start () {
	    tk2dUIItem unlockButton = (tk2dUIItem)base.GetComponent("tk2dUIItem");
        unlockButton.OnClickUIItem += ButtonSelected;

        this.gameController = (GameController)FindObjectOfType(typeof(GameController));
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void ButtonSelected(tk2dUIItem item)
    {
        // The unlocked flag makes only the first click do any work; later clicks do nothing for
        // the lifetime of this component.
        if (!unlocked)
        {
            unlocked = true;
            Cave[] caves = this.gameController.CurrentConfigData.Caves;
            
            foreach (Cave cave in caves)
            {
                bool isUnlocked = this.gameController.LevelManager.IsCaveUnlock(cave.CaveKey);
                if (!isUnlocked)
                {
                    this.gameController.LevelManager.UnlockCave(cave.CaveKey);
                }
            }

            // Saved once after the loop rather than once per cave.
            this.gameController.UserSaveData.Save();
        }
    }
}
