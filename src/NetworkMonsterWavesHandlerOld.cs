/*
 * Older network wrapper around MonsterWavesHandlerOld. On the server it collects start-button
 * approvals and starts the first wave once every peer has pressed, then starts a wave on each
 * later press. Clients disable the local wave handler, and only the server registers the Messenger
 * listeners.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class NetworkMonsterWavesHandlerOld : MonoBehaviour
{
    private bool spawnStarted = false;

    public MonsterWavesHandlerOld monsterWavesHandler;

    private bool isServer = false;

    private List<NetworkPlayer> startSpawnApprovedPlayers = new List<NetworkPlayer>();

    #region behaviours
    void Awake()
    {
        // isServer stays false offline and on clients, so neither registers listeners in OnEnable.
        if (Network.peerType != NetworkPeerType.Disconnected)
        {
            if (Network.isServer)
            {
                isServer = true;
            }
            else if (Network.isClient)
            {
                monsterWavesHandler.enabled = false;
            }
        }
    }

    void OnEnable()
    {
        if (isServer)
        {
            Messenger<string>.AddListener("EventWaveEnteredCombatZone", OnWaveEnteredCombatZone);
            Messenger<NetworkPlayer, WaveIndicatorID>.AddListener("EventNetworkStartButtonPressed", OnStartWaveButtonPressed);
        }
    }

    void OnDisable()
    {
        if (isServer)
        {
            Messenger<string>.RemoveListener("EventWaveEnteredCombatZone", OnWaveEnteredCombatZone);
            Messenger<NetworkPlayer, WaveIndicatorID>.RemoveListener("EventNetworkStartButtonPressed", OnStartWaveButtonPressed);
        }
    }
    #endregion

    private void OnWaveEnteredCombatZone(string monsterKey)
    {
    }

    private void OnStartWaveButtonPressed(NetworkPlayer player, WaveIndicatorID identification)
    {
        if (!spawnStarted)
        {
            if (!startSpawnApprovedPlayers.Contains (player)) 
            {
                startSpawnApprovedPlayers.Add (player);
			}

            // The server counts itself on top of its connections: with two clients, three distinct
            // players must press.
            if (startSpawnApprovedPlayers.Count >= Network.connections.Length + 1)
            {
                monsterWavesHandler.StartNextWave();
                Messenger.Broadcast("EventNetworkWaveStarted", MessengerMode.DONT_REQUIRE_LISTENER);

                spawnStarted = true;
            }
        } 
        else
        {
            // After the first wave, each press starts the next one without approval.
            monsterWavesHandler.StartNextWave();
            Messenger.Broadcast("EventNetworkWaveStarted", MessengerMode.DONT_REQUIRE_LISTENER);
        }
    }
}
