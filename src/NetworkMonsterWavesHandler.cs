/*
 * Coordinates the start of monster waves in a networked match. The first wave waits until every
 * lobby player has pressed start or the countdown runs out, and later presses start waves directly
 * on the server. Button presses and countdown ticks arrive as Messenger events registered in
 * OnEnable, and spawnStarted separates the approval phase from free starting. The wrapped
 * MonsterWavesHandler is disabled on clients, and StartNextWave delays each start to the end of
 * the frame before broadcasting EventNetworkWaveStarted.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NetworkMonsterWavesHandler : MonoBehaviour
{
    private bool spawnStarted = false;

    public MonsterWavesHandler monsterWavesHandler;
    public GameObject beginningWaveCompassPopupPrefab;

    private GameObject beginningWaveCompassPopup;
    private WaveCompassPopupHandler waveCompassPopupHandler;

    private List<NetworkPlayer> startSpawnApprovedPlayers = new List<NetworkPlayer>();

    #region behaviours
    void Awake()
    {
        // Clients turn the local wave handler off, so waves are spawned only by the server or in
        // an offline game.
        if (Network.isClient)
        {
            monsterWavesHandler.enabled = false;
        }
    }

    void OnEnable()
    {
        // Listeners are registered only when connected, so an offline game receives none of these
        // events.
        if (Network.peerType != NetworkPeerType.Disconnected)
        {
            if (Network.isServer)
            {
                Messenger<string>.AddListener("EventWaveEnteredCombatZone", OnWaveEnteredCombatZone);
            }
            
            Messenger<NetworkPlayer, WaveIndicatorID>.AddListener("EventNetworkStartButtonPressed", OnStartWaveButtonPressed);
            Messenger<int>.AddListener("EventNetworkForceStartWave", OnForceStartWave);
        }
    }

    void OnDisable()
    {
        if (Network.peerType != NetworkPeerType.Disconnected)
        {
            if (Network.isServer)
            {
                Messenger<string>.RemoveListener("EventWaveEnteredCombatZone", OnWaveEnteredCombatZone);
            }
            
            Messenger<NetworkPlayer, WaveIndicatorID>.RemoveListener("EventNetworkStartButtonPressed", OnStartWaveButtonPressed);
            Messenger<int>.RemoveListener("EventNetworkForceStartWave", OnForceStartWave);
        }
    }
    #endregion

    private void OnWaveEnteredCombatZone(string monsterKey)
    {
    }

    private void OnStartWaveButtonPressed(NetworkPlayer player, WaveIndicatorID identification)
    {
        //NOTE: Server must be there to do its job
        //If no client is there in game 
        if (Network.connections.Length == 0 && Network.isServer)
        {
            monsterWavesHandler.StartNextWave();
            Messenger.Broadcast("EventNetworkWaveStarted", MessengerMode.DONT_REQUIRE_LISTENER);
            return;
        }

        if (!spawnStarted)
        {
            // Each player counts once; repeated presses by the same player add no approvals.
            if (!startSpawnApprovedPlayers.Contains(player))
            {
                startSpawnApprovedPlayers.Add(player);
            }

            //NOTE: On Local Spawn Wave Compass will be NULL. so creating it.
            if (beginningWaveCompassPopup == null)
            {
                beginningWaveCompassPopup = GameObject.Instantiate(beginningWaveCompassPopupPrefab) as GameObject;
                waveCompassPopupHandler = beginningWaveCompassPopup.GetComponent<WaveCompassPopupHandler>();
                // The countdown comes from the multiplayerAutomaticStartWaveTime config value and
                // is truncated to whole seconds, so 9.7 becomes 9.
                float timeToStartWaveAutomaticallay = monsterWavesHandler.currentGameConfig.FloatValueFromGameConfigKey("multiplayerAutomaticStartWaveTime");
                waveCompassPopupHandler.SetTime((int)timeToStartWaveAutomaticallay);
            }
            else
            {
                beginningWaveCompassPopup.SetActive(true);
            }

            waveCompassPopupHandler.SetMessage(startSpawnApprovedPlayers, player);

            // Example: with three lobby players, presses from A, A and B leave two approvals and
            // the popup stays; a press from C makes three and starts the wave.
            if (startSpawnApprovedPlayers.Count >= Singleton<GameHandler>.Instance.LobbyController.ActiveLobbyPlayers.Count)
            {
                if (Network.isServer)
                {
                    StartCoroutine("StartNextWave");
                }

                spawnStarted = true;
                ClearPopup();
            }
        }
        else
        {
            // If player start button on same device again Don't spawn wave again
            if (Network.isClient)
            {
                return;
            }

            // After the first wave, the server starts a new wave on every press.
            StartCoroutine("StartNextWave");
        }
    }

    private void OnForceStartWave(int remainingTimeToShowPopup)
    {
        if (waveCompassPopupHandler != null)
        {
            waveCompassPopupHandler.SetTime(remainingTimeToShowPopup);

            // When the countdown reaches zero the wave starts without full approval; SetTime above
            // has already destroyed the popup.
            if (remainingTimeToShowPopup <= 0)
            {
                if (Network.isServer)
                {
                    StartCoroutine("StartNextWave");
                }

                // spawnStarted is set on clients as well as the server, so later presses skip the
                // approval phase.
                spawnStarted = true;
            }
        }
    }

    private void ClearPopup()
    {
        // Nulling both references lets the null checks here and in OnForceStartWave treat the
        // popup as gone.
        waveCompassPopupHandler.DestroyPopup();
        waveCompassPopupHandler = null;
        beginningWaveCompassPopup = null;
    }

    private IEnumerator StartNextWave()
    {
        yield return new WaitForEndOfFrame();

        if (monsterWavesHandler != null)
        {
            monsterWavesHandler.StartNextWave();
        }

        Messenger.Broadcast("EventNetworkWaveStarted", MessengerMode.DONT_REQUIRE_LISTENER);
    }
}
