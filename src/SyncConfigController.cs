using UnityEngine;

public class SyncConfigController : MonoBehaviour {

    // Use this for initialization
    void Start() {

        tk2dUIItem button = (tk2dUIItem)base.GetComponent("tk2dUIItem");
        button.OnClick += ButtonSelectedSyncConfig;
    }

    // Update is called once per frame
    void Update() {

    }
    
    void ButtonSelectedSyncConfig() {
        // Starts a config sync from the server through the caveman config held by the GameHandler
        // singleton.
        Singleton<GameHandler>.Instance.CavemanConfig.SyncFromServer();
    }
}
