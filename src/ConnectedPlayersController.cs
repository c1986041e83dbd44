/*
 * Shows the other lobby players as avatars on the server only, with the local player at index 0
 * skipped. Clicking an avatar opens a kick pop-up, which is created once and reused, and
 * highlights that avatar. The pop-up's kick event opens a confirmation, and Yes asks the lobby
 * controller to kick the remembered player. Update hides the pop-up when a touch ray hits nothing,
 * and a disconnect rebuilds the avatar list from the lobby.
 */
using UnityEngine;
using System.Collections.Generic;

public class ConnectedPlayersController : MonoBehaviour {

	public List<GameObject> Avatars;

	public GameObject kickPopUpPrefab;

	/// <summary>
	/// This is a copy of the lobby's active players. Entry i is shown on Avatars[i - 1].
	/// </summary>
	private List<PlayerInfo> lobbyPlayers;

	private GameObject kickPopUp;

	private KickPlayerController kickPlayerController;

	// store the network player in case it gets kicked
	private PlayerInfo selectedPlayer;

	private Camera UICamera;

	public GameObject kickConfirmationPrefab;

	private GameObject kickConfirmPopUp;

    public List<PlayerInfo> LobbyPlayers {
        get {
            return lobbyPlayers;
        }
        set {
            lobbyPlayers = value;
        }
    }

	// Use this for initialization
	void Start () {
        
        // Destroy takes effect at the end of the frame, so the rest of Start still runs on
        // clients.
        if (!Network.isServer) {
            Destroy(gameObject);
        }

		// A separate copy, so it only changes when OnPlayerDisconnected reloads it.
		lobbyPlayers = new List<PlayerInfo> (Singleton<GameHandler>.Instance.LobbyController.ActiveLobbyPlayers);

		// Needs an object tagged UICamera with a Camera; Update casts touch rays from it.
		UICamera = GameObject.FindGameObjectWithTag("UICamera").GetComponent<Camera>();
        
		SetButtonDelegates();
		SetUpCavemenAvatars();
	}
	
	// Update is called once per frame
	void Update () {
		// hide pop up on touch outside avatars
		bool touching = false;
		Vector3 touchPoint = new Vector3(0f, 0f, 0f);

		// Mouse in the editor
        if (Application.platform == RuntimePlatform.WindowsEditor
			|| Application.platform == RuntimePlatform.OSXEditor)
        {			
			if (Input.GetMouseButton(0))
			{
				touching = true;
				touchPoint = Input.mousePosition;
			}			
        }

        if (Application.platform == RuntimePlatform.IPhonePlayer
		    && Input.touchCount > 0)
        {
			
            // Only Stationary or Moved touches count, so a touch is ignored on its Began and Ended
            // frames.
            if (Input.GetTouch(0).phase == TouchPhase.Stationary || Input.GetTouch(0).phase == TouchPhase.Moved)
            {
			    touching = true;
                touchPoint = new Vector3(Input.GetTouch(0).position.x, Input.GetTouch(0).position.y, 0f);
			}
        }

		if (!touching)
		{
			return;
		}

		// RaycastAll hits any collider. The pop-up closes only when nothing is hit, so touches on
		// avatars or on pop-up colliders keep it open.
		Ray touchRay = UICamera.ScreenPointToRay(touchPoint);
		RaycastHit[] hits = Physics.RaycastAll (touchRay);

		if (kickPopUp != null && hits.Length == 0) {
			kickPopUp.SetActive(false);
			HideAvatarGlow ();
		}
	}

	void SetButtonDelegates() {
		foreach (GameObject avatar in this.Avatars) {
			tk2dUIItem button = avatar.GetComponent<tk2dUIItem>();
			button.OnClickUIItem += OnAvatarClicked;
		}
	}

	// Event Delegates

	void OnAvatarClicked(tk2dUIItem button) {

		ConnectedPlayersAvatarController controller = button.gameObject.GetComponent<ConnectedPlayersAvatarController>();

		// The first click builds the pop-up under this object on the UIElements layer at a fixed
		// local position. Later clicks only reactivate it.
		if (kickPopUp == null) {
			kickPopUp = (GameObject)Instantiate (kickPopUpPrefab);
			kickPopUp.ChangeLayerRecursively ("UIElements");
			kickPopUp.transform.parent = gameObject.transform;
            kickPopUp.transform.localPosition = new Vector3(-42, 128, 0);
            
			kickPlayerController = kickPopUp.gameObject.GetComponent<KickPlayerController>();
			HideAvatarGlow ();
			controller.GlowSpriteGO.SetActive (true);
		}
		else {
			kickPopUp.SetActive (true);
			controller.GlowSpriteGO.SetActive (true);
		}

		// The kick button is hidden for the avatar whose IP equals the local player's IP, and is
		// always hidden when not running as server.
		if (Network.isServer) {
            if (controller.player.networkPlayer.ipAddress == Network.player.ipAddress) {
				kickPlayerController.ShowKickButton = false;
			} else {
                kickPlayerController.ShowKickButton = true;
			}
		} else {
			kickPlayerController.ShowKickButton = false;
		}

        // Assigning null clears earlier handlers, so repeated clicks leave OnKickPlayer attached
        // just once.
        kickPlayerController.OnPlayerKick = null;
		kickPlayerController.OnPlayerKick += OnKickPlayer;
        kickPlayerController.PlayerName = controller.player.username;

        // Remembered so that the confirmation and the kick act on the player who was last clicked.
        selectedPlayer = controller.player;
	}

	// Setup

	void SetUpCavemenAvatars() {

        //skipping first player because first player is current player
        for (int i=1; i<lobbyPlayers.Count; i++) {
            // Extra players beyond the avatar slots are not shown. With 5 lobby players and 3
            // avatars, players 1 to 3 fill Avatars 0 to 2 and player 4 is dropped.
            if (i - 1 < Avatars.Count) {
                GameObject avatar = Avatars[i - 1];

                avatar.SetActive(true);

                PlayerInfo playerInfo = lobbyPlayers[i];
                ConnectedPlayersAvatarController avatarController = avatar.GetComponent<ConnectedPlayersAvatarController>();
                avatarController.player = playerInfo;
                tk2dSprite avatarSprite = avatar.GetComponent<tk2dSprite>();

                // Any camperType other than these three leaves the avatar's current sprite
                // unchanged.
                switch (playerInfo.camperType) {
                    case CampFireCavemanType.Blue:
                        avatarSprite.SetSprite("player4");
                        break;
                    case CampFireCavemanType.Green:
                        avatarSprite.SetSprite("player3");
                        break;
                    case CampFireCavemanType.Yellow:
                        avatarSprite.SetSprite("player2");
                        break;
                }
            }
		}
	}

	// Network

	void OnPlayerConnected(NetworkPlayer player) {
	}

	void OnPlayerDisconnected(NetworkPlayer player) {

		foreach (PlayerInfo playerInfo in lobbyPlayers) {
            // The matching player's avatar is hidden at its index minus one, matching the layout
            // used in SetUpCavemenAvatars.
            if (playerInfo.networkPlayer.Equals(player)) {
				int indexInGroup = lobbyPlayers.IndexOf(playerInfo);
				GameObject avatar = Avatars[indexInGroup - 1];
				avatar.SetActive(false);
				break;
			}
		}

		// All avatars are reset and filled again from the fresh list, so the remaining players
		// move up into the freed slots.
		lobbyPlayers = new List<PlayerInfo> (Singleton<GameHandler>.Instance.LobbyController.ActiveLobbyPlayers);
        ResetAvatarStates();
        SetUpCavemenAvatars();
	}

    void ResetAvatarStates() {
        foreach (GameObject avatar in Avatars) {
            avatar.SetActive(false);
		}
    }
    
    // Events

	void OnKickPlayer(string playerName) {
        // The confirmation opens only when the name matches the selected player. The pop-up closes
        // and the glows clear in every case.
        if (playerName.Equals(selectedPlayer.username))
        {
			// show confirmation pop up
			kickConfirmPopUp = (GameObject)Instantiate (kickConfirmationPrefab);
			KickPlayerConfirmationController controller = kickConfirmPopUp.GetComponent<KickPlayerConfirmationController>();
			controller.PlayerName = playerName;
			controller.OnYes += OnConfirmYes;
			controller.OnNo += OnConfirmNo;
		}

		kickPopUp.SetActive (false);
		HideAvatarGlow ();
	}
	
	void OnOverallButtonClicked(tk2dUIItem button) {
		if (kickPopUp != null) {
			kickPopUp.SetActive(false);
		}
	}

	/***********************************
		Helpers
	************************************/

	void HideAvatarGlow() {
		foreach (GameObject avatar in this.Avatars) {
			// Only active avatars are touched, because unused slots are inactive.
			if (avatar.activeInHierarchy) {
				ConnectedPlayersAvatarController controller = avatar.GetComponent<ConnectedPlayersAvatarController>();
				controller.GlowSpriteGO.SetActive (false);
			}
		}
	}

	// Confirmation response

	void OnConfirmYes() {
        // Kicks the player remembered from the last avatar click.
        Singleton<GameHandler>.Instance.LobbyController.KickPlayer(selectedPlayer);
	}

	void OnConfirmNo() { 
	}
}
