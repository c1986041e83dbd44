/* 
 * Actual connection/setup of the game should occur here. Setting up the local server directly on the mobile device.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/* This is the central Multiplayer control */
[RequireComponent (typeof(LocalNetworkController))]
[RequireComponent (typeof(NetworkView))]
public class LobbyController : MonoBehaviour {

    /* Local Server Information */
    public int localPort = 5101;

    /* Multiplayer Events */

    public System.Action OnConnectedToLobby;
    /// <summary>
    /// Raised with the error passed to Unity's OnFailedToConnect callback, after a Join attempt
    /// fails.
    /// </summary>
    public System.Action<NetworkConnectionError> OnFailedToConnectToLobby;
    public System.Action<NetworkDisconnection> OnDisconnectedFromLobby;

    /// <summary>
    /// Always raised with the live ActiveLobbyPlayers list, not a copy, so a handler that keeps it
    /// sees later adds and removes.
    /// </summary>
    public System.Action<List<PlayerInfo>> OnActiveLobbyPlayersUpdated;
    public System.Action<List<Lobby>> OnAvailableLocalLobbiesUpdated;
    public System.Action<List<Lobby>> OnAvailableLobbiesUpdated;

    /* Game Name */
    public string gameName = string.Empty;

   
    /* Player Information 
     * Host (Server) and Client UUIDs shouldn't be tracked here. This should be passed from the epicenter!
     */
    public string username = string.Empty;

    /* Lobby Information [Server] */

    private PlayerInfo serverInfo;

    /// <summary>
    /// Rebuilt from the discovery list on each update from LocalNetworkController; it only ever
    /// holds LobbyType.Local entries.
    /// </summary>
    private List<Lobby> availableLocalLobbies;
    public List<Lobby> AvailableLocalLobbies {
        get {
            if (availableLocalLobbies == null) {
                availableLocalLobbies = new List<Lobby>();
            }

            return availableLocalLobbies;
        }
    }

    private List<PlayerInfo> activeLobbyPlayers;
    public List<PlayerInfo> ActiveLobbyPlayers {
        get {
            if (activeLobbyPlayers == null) {
                activeLobbyPlayers = new List<PlayerInfo>();
            }

            return activeLobbyPlayers;
        }
    }


    /// <summary>
    /// Backing list for AvailableLobbies; the same instance is refilled on every read.
    /// </summary>
    private List<Lobby> availableLobbies;
    /// <summary>
    /// Each read clears and refills the one shared list, so any reference taken earlier changes
    /// with it. An empty local list yields an empty result, never null.
    /// </summary>
    public List<Lobby> AvailableLobbies {
        get {
            if (availableLobbies == null) {
                availableLobbies = new List<Lobby>();
            } else {
                availableLobbies.Clear();
            }
            

            // Only local lobbies exist for now; any other lobby type would need to be merged in
            // here as well.
            availableLobbies.AddRange(AvailableLocalLobbies);

            return availableLobbies;
        }   
    }

    /* Local Network Controller */

    private LocalNetworkController localNetworkController;

    /* Frame-by-frame events */

    void Awake() {
        localNetworkController = GetComponent<LocalNetworkController>();
        // Subscribed in Awake so discovery results are caught before any Start call can begin a
        // search.
        localNetworkController.OnServerListUpdated += OnLocalServerListUpdated;
    }

    /// <summary>
    /// Tears down hosting, discovery and any connection whenever the component is disabled, so no
    /// lobby stays open once the controller is gone.
    /// </summary>
    void OnDisable() {
        CloseLobby();
        StopClient();
        Network.Disconnect();
    }

    /* This function will take in all the necessary information to get a game lobby made */
    /*
     * @params:
     *       string    lobbyName       - The name of the lobby.
     *       int       playerLimit     - Max numbers of players to hop on.
     *       LobbyType connectionType  - The connection type of the lobby.
     */
    public NetworkConnectionError Create(string lobbyName, int playerLimit, LobbyType connectionType) {

        // Only LobbyType.Local creates anything; any other type falls through and still reports
        // NoError.
        switch (connectionType) {

            case LobbyType.Local:
                return localNetworkController.StartServer (gameName, lobbyName, playerLimit, localPort);
        }

        return NetworkConnectionError.NoError;
    }

    /* This function will allow the user to connect to a cached game lobby existing on the LAN */ 
    /*
     * @params:
     *       HostData    - Host Data of the host to which to join. Check list of servers.
     */
    public void Join(HostData server) {

        //Stop hosting a server if attempting to join a server. This should never happen from the client end.
        if (Network.peerType != NetworkPeerType.Disconnected) {
            localNetworkController.StopServer ();
        }

        localNetworkController.ConnectToServer (server);
    }

    /* This function will allow the user to leave the connected game */
    /* 
     * None. Just shoot me, since this function call has no params!
     */
    public void Leave() {
        // Only a client disconnects here; a host has to use CloseLobby instead.
        if (Network.peerType == NetworkPeerType.Client) {
            Network.Disconnect ();
        }
    }

    /* This function will disable the scanning for any game servers on the LAN */
    /*
     * None. No params in this event!
     */
    public void StopClient() {
        localNetworkController.StopClient ();
    }

    /* Kick a player from the server */
    /* @params:
     *      PlayerInfo playerInfo - The player info of the client to kick.
     */
    public void KickPlayer(PlayerInfo playerInfo) {
        // The second argument asks Unity to notify the kicked client; OnPlayerDisconnected then
        // removes it from every list.
        Network.CloseConnection (playerInfo.networkPlayer, true);
    }

    /* Close out the current game lobby */
    /*
     * None. Just shoot me!
     */
    public void CloseLobby() {

        // The player list is not cleared here, so listeners get whatever ActiveLobbyPlayers still
        // holds.
        localNetworkController.StopServer (); 

        if (OnActiveLobbyPlayersUpdated != null) {
            OnActiveLobbyPlayersUpdated (ActiveLobbyPlayers);
        }
    }

    /* Disconnect from a server -> Just as a client. */
    /*
     * None needed here. Come on, this code is really getting silly...
     */
    public void DisconnectFromServer() {
        localNetworkController.StopClient ();
        Network.Disconnect ();
    }

    /* Toggle Lobby Visibility */
    public void HideLobby() {
        localNetworkController.StopBroadcast (); // Disable server broadcast (hide)                 :
    }
    
    /* Reveal the lobby. This should be set by default upon first lobby creation. */
    public void RevealLobby() {
        localNetworkController.StartBroadcast (); // Enable server broadcast  (reveal)            :
    }

    /* Search for all implicated Servers. Also initializes client to catch any server "Broadcasts". 
     * 
     *  
     */
    public void Search(LobbyType connectionType) {
        switch (connectionType) {

            case LobbyType.Local:
               localNetworkController.StartClient(gameName);
                break;
        }
    }

    /* Rename server */

    public void RenameServer(string newName) {
        localNetworkController.RenameServer (newName);
    }

    /* Send level state to connected clients */
    public void UpdateStageData(string stageData) {
        localNetworkController.UpdateStageData (stageData);
    }

    /* Modify player limit */
    public void UpdatePlayerLimit(int playerLimit) {
        localNetworkController.UpdatePlayerLimit (playerLimit);
    }

    /* Event: When client connects to a server, add player to server. */
    void OnConnectedToServer() {
        if (OnConnectedToLobby != null) {
            OnConnectedToLobby ();
        }

        // Broadcast to everyone, the new client included, so every peer adds this player under the
        // locally set username.
        GetComponent<NetworkView> ().RPC ("AddPlayer", RPCMode.All, username, Network.player);
    }

    /* Event: Unable to connect to the server */
    void OnFailedToConnect(NetworkConnectionError error) {
        if (OnFailedToConnectToLobby != null) {
            OnFailedToConnectToLobby (error);
        }
    }

    /* Event: When the client disconnects from server */
    void OnDisconnectedFromServer(NetworkDisconnection info) {

        // Cleared before the callbacks run, so listeners already see an empty list.
        ActiveLobbyPlayers.Clear ();

        if (OnDisconnectedFromLobby != null) {
            OnDisconnectedFromLobby (info);
        }

        if (OnActiveLobbyPlayersUpdated != null) {
            OnActiveLobbyPlayersUpdated (ActiveLobbyPlayers);
        }

        // Returns to the LevelMap scene on disconnect unless it is already loaded; skipped when no
        // GameHandler exists.
        if (!Application.loadedLevelName.Equals ("LevelMap")) {
            if (Singleton<GameHandler>.Instance != null)
                Singleton<GameHandler>.Instance.LoadScene ("LevelMap", true);
        }
    }

    /* Event: Each time a client connects, need to share with everybody currently connected USER/UUID(player) data */
    void OnPlayerConnected(NetworkPlayer player) {
        // Only the server replays its list, sending each known player to the new client through a
        // targeted RPC.
        if (Network.isServer) {

            // Share all player information with the new client
            foreach (PlayerInfo info in activeLobbyPlayers) {
                GetComponent<NetworkView> ().RPC ("AddPlayer", player, info.username, info.networkPlayer);
            }


        }
    }

    /* Event: Each time a client disconnects, need to notify all clients and server to delete the client user.
     *          Also, need to close all the client-specific server RPCs and packets. Avoid closing server specific packets.
     *          Also need to delete networkView Objects specific to clients. Server-specific objects should be reserved.
     */
    void OnPlayerDisconnected(NetworkPlayer player) {

        // Remove networkview prefabs assigned to it
        Network.RemoveRPCs (player);
        // Removal order: buffered RPCs and owned objects first, then the RemovePlayer broadcast,
        // so departed clients are not replayed to newcomers.
        Network.DestroyPlayerObjects (player);

        GetComponent<NetworkView> ().RPC ("RemovePlayer", RPCMode.All, player);
    }

    /* Event: When the server is initialized, add the host to the player list */
    void OnServerInitialized() {

        // The host adds itself locally rather than by RPC, since no clients exist yet at this
        // point.
        serverInfo = new PlayerInfo ();
        serverInfo.username = username;
        serverInfo.networkPlayer = Network.player;

        AddPlayer (serverInfo.username, serverInfo.networkPlayer);
    }

    /* Called when player puts software in background (on mobile devices, pause is passed by default) */
    void OnApplicationPause (bool pause) {
    }

    /// <summary>
    /// Replaces the whole local list on every update; an empty server list empties the lobbies.
    /// </summary>
    void OnLocalServerListUpdated(List<HostData> servers) {
        AvailableLocalLobbies.Clear ();

        foreach (HostData server in servers) {
            Lobby item = new Lobby();
            item.connectionType = LobbyType.Local;
            item.hostData = server;

            AvailableLocalLobbies.Add (item);
        }

        if (OnAvailableLocalLobbiesUpdated != null) {
            OnAvailableLocalLobbiesUpdated (AvailableLocalLobbies);
        }  
            
        // AvailableLobbies is read only after the local list is rebuilt, so both events report the
        // same entries.
        if (OnAvailableLobbiesUpdated != null) {
                OnAvailableLobbiesUpdated (AvailableLobbies);
        }

    }

    /* Client - Server RPCS */

    /* Received by all clients (includes server) to add client to the list */
    [RPC]
    void AddPlayer(string username, NetworkPlayer player) {

        // Players with an empty or null name are ignored and never listed.
        if (string.IsNullOrEmpty (username)) {
            return;
        }

        PlayerInfo info = new PlayerInfo ();
        info.username = username;
        info.networkPlayer = player;

        // No duplicate check; the same NetworkPlayer added twice appears twice, though
        // RemovePlayer drops every copy.
        ActiveLobbyPlayers.Add (info);

        if (OnActiveLobbyPlayersUpdated != null) {
            OnActiveLobbyPlayersUpdated (ActiveLobbyPlayers);
        }
    }

    /* Received by all clients (includes server) to remove client by network player */
    [RPC]
    void RemovePlayer(NetworkPlayer player) {

        // Removes every entry matching the player, so removing one that is not listed is harmless.
        ActiveLobbyPlayers.RemoveAll (p => p.networkPlayer == player);

        if (OnActiveLobbyPlayersUpdated != null) {
            OnActiveLobbyPlayersUpdated (ActiveLobbyPlayers);
        }
    }

}
