/*
 * On Start, fills two text meshes from the game controller's current config: the last sync date,
 * and the ConfigUpdateVersion value with a "version: " prefix.
 */
using UnityEngine;

public class LastSyncController : MonoBehaviour {

    private GameController gameController;

    public tk2dTextMesh lastSyncDate;
    public tk2dTextMesh updateVersion;

    // Use this for initialization
    void Start()
    {
        this.gameController = (GameController)FindObjectOfType(typeof(GameController));
        this.lastSyncDate.text = this.gameController.CurrentConfigData.LastSyncDate;
        // Commit rebuilds the text mesh so the new text is displayed.
        this.lastSyncDate.Commit();

        this.updateVersion.text = "version: " + this.gameController.CurrentConfigData.StringValueFromGameConfigKey("ConfigUpdateVersion");
        this.updateVersion.Commit();
    }

    void OnDestroy() {
        gameController = null;
    }

	// Update is called once per frame
	void Update () {
        
	}
}
