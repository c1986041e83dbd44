/*
 * While enabled, listens for "EventNewMonsterAlertClicked" and spawns a monster stats pop-up from
 * the event's prefab. It passes the pop-up the data and whether the pop-up may pause.
 */
using UnityEngine;

public class NewMonsterDescriptionSpawner : MonoBehaviour
{
    public NewMonsterDescriptionSpawner()
    {

    }

    void Start()
    {

    }

    void OnEnable()
    {
        Messenger<NewMonsterDescriptionInfo, bool>.AddListener("EventNewMonsterAlertClicked", SpawnOverride);
    }

    void OnDisable()
    {
        Messenger<NewMonsterDescriptionInfo, bool>.RemoveListener("EventNewMonsterAlertClicked", SpawnOverride);
    }

    public void Spawn(NewMonsterDescriptionInfo info, bool multiplayerEnabled)
    {
        // A null info spawns nothing.
        if (info != null)
        {
            bool enablePause = true;

            // The lobby is only checked while networked. Example: a server with 1 active lobby
            // player still pauses, while 2 players turn pausing off.
            if (Network.isServer || Network.isClient)
            {
                if (Singleton<GameHandler>.Instance.LobbyController.ActiveLobbyPlayers.Count > 1)
                {
                    enablePause = false;
                }
            }
            
            GameObject temp = Instantiate(info.prefab) as GameObject;
            NewMonsterStatsPopUp statsPopUp = temp.GetComponent<NewMonsterStatsPopUp>();
            // Set right after Instantiate, so the pop-up's Start, which runs later, already sees
            // both values.
            statsPopUp.enablePause = enablePause;
            statsPopUp.Data = info.data;
        }
    }

    private void SpawnOverride(NewMonsterDescriptionInfo info, bool multiplayerEnabled)
    {
        Spawn(info, multiplayerEnabled);
    }
}
