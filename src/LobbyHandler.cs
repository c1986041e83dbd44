/*
 * Sets up the shared LobbyController and keeps the lobby screen in step with it. Start gives the
 * controller this game's name, port and username, subscribes to its events, and restores or makes
 * up a stored lobby name. It then hosts a lobby if the peer is disconnected and hosting is
 * allowed, and begins a local search. ShowLobby builds the lobby UI, and later list updates and
 * name edits flow between that UI, PlayerPrefs and the controller. OnDisable removes the three
 * handlers Start added.
 */
using UnityEngine;
using System.Collections.Generic;

public class LobbyHandler : MonoBehaviour {

    private List<Lobby> availableLobbies;

    public GameObject gamelobbyUIPrefab;
    public GameObject Campfire;

    private CampfireController campfireController;
    private GameLobbyController gameLobbyController;

    /* Local Server Information */
    private int localPort = 5101;
    private string gameName = "com.elvarix.savethecave";
    private int playerLimit = 4;
    private string lobbyName = string.Empty;

    private string LOBBY_NAME_KEY = "USER_LOBBY_NAME";

    /// <summary>
    /// True only while this peer is the server, so CreateLobby does nothing when already hosting
    /// and CloseLobby does nothing when not hosting.
    /// </summary>
    private bool CreatedLobby {
        get {
            return Network.peerType == NetworkPeerType.Server;
        }
    }

    void OnDisable() {
        if (Singleton<GameHandler>.Instance != null) {
            // Removes the same three handlers Start adds; skipped when the GameHandler instance is
            // null, while Start reads it without a check.
            Singleton<GameHandler>.Instance.LobbyController.OnAvailableLobbiesUpdated -= OnAvailableLobbiesUpdated;
            Singleton<GameHandler>.Instance.LobbyController.OnConnectedToLobby -= OnConnectedToLobby;
            Singleton<GameHandler>.Instance.LobbyController.OnDisconnectedFromLobby -= OnDisconnectedFromLobby;
        }
    }

    void Start() {
        LobbyController lobbyController = Singleton<GameHandler>.Instance.LobbyController;

        lobbyController.gameName = gameName;
        lobbyController.localPort = localPort;

        campfireController = Campfire.GetComponent<CampfireController> ();
        // The controller's getter clears and refills one list instance on each read, so this field
        // holds that same list object.
        availableLobbies = lobbyController.AvailableLobbies;

        lobbyController.OnAvailableLobbiesUpdated += OnAvailableLobbiesUpdated;
        lobbyController.OnConnectedToLobby += OnConnectedToLobby;
        lobbyController.OnDisconnectedFromLobby += OnDisconnectedFromLobby;

        // Restore the stored lobby name, or make up a new one
        if (PlayerPrefs.HasKey (LOBBY_NAME_KEY)) {
            lobbyName = PlayerPrefs.GetString (LOBBY_NAME_KEY);
        }

        // Also catches a stored empty string, which is replaced by a generated name and written
        // back to PlayerPrefs.
        if (string.IsNullOrEmpty (lobbyName)) {
            lobbyName = new RandomNameGenerator ().GetRandomName ();
            PlayerPrefs.SetString (LOBBY_NAME_KEY, lobbyName);
        }

        // The lobby name doubles as the username sent in the AddPlayer RPC, which ignores empty
        // names, so the non-empty guarantee above matters.
        lobbyController.username = lobbyName;

        // Hosting is attempted only from a disconnected state, then the search for other local
        // lobbies starts regardless.
        if (Network.peerType == NetworkPeerType.Disconnected) {
            CreateLobbyOnNetworkState ();
        }

        lobbyController.Search (LobbyType.Local);
    }

    public void ShowLobby() {
        GameObject lobbyUI = Instantiate<GameObject> (gamelobbyUIPrefab);
        GameLobbyController controller = lobbyUI.GetComponent<GameLobbyController> ();

        controller.OnLobbyNameChanged += OnLobbyNameChanged;
        controller.LobbyName = lobbyName;
        controller.LobbyItems = availableLobbies;

        // Kept so OnAvailableLobbiesUpdated can push later lists into the open UI; calling
        // ShowLobby again replaces this reference.
        gameLobbyController = controller;
    }

    public void CreateLobby() {
        if (CreatedLobby) {
            return;
        }

        Singleton<GameHandler>.Instance.LobbyController.Create (lobbyName, playerLimit, LobbyType.Local);
    }

    public void CloseLobby() {
        if (!CreatedLobby) {
            return;
        }

        Singleton<GameHandler>.Instance.LobbyController.CloseLobby ();
    }

    public void DisconnectLobby() {
        Singleton<GameHandler>.Instance.LobbyController.DisconnectFromServer ();
    }

    /* Host a lobby unless the player switched hosting off */
    void CreateLobbyOnNetworkState() {
        // A missing key counts as on; once stored, only the value 1 hosts, so a stored 0 skips
        // CreateLobby.
        if (!PlayerPrefs.HasKey ("WIFI_BUTTON_STATUS") || PlayerPrefs.GetInt ("WIFI_BUTTON_STATUS") == 1) {
            CreateLobby ();
        }
    }

    void OnConnectedToLobby() {
    }

    void OnFailedToConnectToLobby(NetworkConnectionError error) {
    }

    void OnDisconnectedFromLobby(NetworkDisconnection info) {
    }

    void OnAvailableLobbiesUpdated(List<Lobby> lobbies) {
        availableLobbies = lobbies;

        if (gameLobbyController != null) {
            gameLobbyController.LobbyItems = availableLobbies;
        }
    }

    void OnLobbyNameChanged(string name) {
        lobbyName = name;
        PlayerPrefs.SetString (LOBBY_NAME_KEY, lobbyName);

        // Saves the new name for the next Start and renames the running server through the
        // controller.
        Singleton<GameHandler>.Instance.LobbyController.RenameServer (lobbyName);
    }
}
