/*
 * Drives the end, restart and quit flow of a stage, offline or over Unity's legacy networking. On
 * start it holds a gray-out overlay until the server has load reports from itself and every
 * connection, then clears the loading screen everywhere. Messenger events trigger victory, defeat,
 * restart and quit. Victory or defeat is decided by the server or an offline game and relayed to
 * clients by RPC, and popUpShown makes the first result shown final. Listeners added in OnEnable
 * are removed in OnDisable with the same delegates.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(NetworkView))]
public class GameStatusHandler : MonoBehaviour {
    /// <summary>
    /// Distinct players that reported a loaded level; the server compares its count with
    /// Network.connections.Length + 1 so that it counts itself.
    /// </summary>
    private List<NetworkPlayer> playersLoaded = new List<NetworkPlayer>();

    public GameObject VictoryPopupPrefab;
    public GameObject DefeatPopupPrefab;
    public AudioClip toBattleAudioClip;
    public GameObject persistingSoundPrefab;
    public GameObject grayOutPrefab;

    public GameObject grayOutInstance;

    private float victoryPopupDelay;
    /// <summary>
    /// Ends Update's polling once the loading screen is cleared.
    /// </summary>
    private bool loadingScreenRemoved;
    /// <summary>
    /// Set by the first victory or defeat shown, so any later local call or RPC for either is
    /// ignored.
    /// </summary>
    private bool popUpShown;
    private CavemanConfigXML currentConfigData;

    #region OnEnable / OnDisable

    void OnEnable () {
        Messenger<FoodAltarController, GameObject>.AddListener("EventFoodReduced", OnFoodReduced);
        Messenger.AddListener("EventAllWavesCleared", OnAllWavesCleared);
        Messenger.AddListener("EventQuitLevel", OnQuit);
        Messenger.AddListener("EventRestartLevel", OnRestart);
        // EventContinue shares the quit handler, so continuing also returns to the level map.
        Messenger.AddListener("EventContinue", OnQuit);
    }

    void OnDisable () {
        Messenger<FoodAltarController, GameObject>.RemoveListener("EventFoodReduced", OnFoodReduced);
        Messenger.RemoveListener("EventAllWavesCleared", OnAllWavesCleared);
        Messenger.RemoveListener("EventQuitLevel", OnQuit);
        Messenger.RemoveListener("EventRestartLevel", OnRestart);
        Messenger.RemoveListener("EventContinue", OnQuit);
    }
    #endregion

    // Use this for initialization
    void Start () {
        GameController gameController = (GameController)FindObjectOfType(typeof(GameController));
        currentConfigData = gameController.CurrentConfigData;
        victoryPopupDelay = currentConfigData.FloatValueFromGameConfigKey("victoryScreenDelay");
        // A missing or non-positive config value falls back to 3 seconds.
        victoryPopupDelay = victoryPopupDelay <= 0 ? 3 : victoryPopupDelay;
        
        // Offline, or hosting with nobody connected, there is no one to wait for, so the loading
        // screen is hidden at once.
        if (Network.peerType == NetworkPeerType.Disconnected || Network.connections.Length == 0) {
            loadingScreenRemoved = true;
            Singleton<GameHandler>.Instance.SplashScreenHandler.HideLoadingScene(1f);
        } else {
            grayOutInstance = Instantiate(grayOutPrefab) as GameObject;
            
            if (Network.isServer) {
                // The server counts itself directly and tells clients it is ready, so a client
                // that loaded first reports again.
                ReceiveLevelLoaded(Network.player);
                GetComponent<NetworkView>().RPC("ReceiveNotifyServerLoaded", RPCMode.Others);
            } else if (Network.isClient) {
                GetComponent<NetworkView>().RPC("ReceiveLevelLoaded", RPCMode.Server, Network.player);
            }
        }
    }

    // Update is called once per frame
    void Update () {
        if (loadingScreenRemoved == false) {
            if (Network.isServer == true) {
                // Re-checked each frame so the screen also clears when the condition becomes true
                // without a new report, such as after Network.connections shrinks.
                if (playersLoaded.Count >= (Network.connections.Length + 1)) {
                    ReceiveRemoveLoadingScreen();
                    GetComponent<NetworkView>().RPC("ReceiveRemoveLoadingScreen", RPCMode.Others);
                }
            }
        }
    }
    
    #region remote functions

    [RPC]
    private void ReceiveNotifyServerLoaded () {
        // Duplicate reports from a client do no harm because ReceiveLevelLoaded ignores players
        // already listed.
        GetComponent<NetworkView>().RPC("ReceiveLevelLoaded", RPCMode.Server, Network.player);
    }

    [RPC]
    private void ReceiveLevelLoaded (NetworkPlayer player) {
        if (playersLoaded.Contains(player) == false) {
            playersLoaded.Add(player);
        }

        // With two clients connected, three entries are needed: the server's own and one per
        // client.
        if (playersLoaded.Count >= (Network.connections.Length + 1)) {
            ReceiveRemoveLoadingScreen();
            GetComponent<NetworkView>().RPC("ReceiveRemoveLoadingScreen", RPCMode.Others);
        }
    }

    [RPC]
    private void ReceiveRemoveLoadingScreen () {
        loadingScreenRemoved = true;
        if (grayOutInstance != null) {
            Destroy(grayOutInstance);
        }

        Singleton<GameHandler>.Instance.SplashScreenHandler.HideLoadingScene(1.0f);
    }
    #endregion
	
    #region Private Functions

	#region Coroutines

	private IEnumerator SendWinEvent(float delay, RankStar rank) {
		yield return new WaitForSeconds(delay);
		Messenger<RankStar>.Broadcast("EventWinStage", rank, MessengerMode.DONT_REQUIRE_LISTENER);
	}
	
	private IEnumerator DisplayDefeatScreen() {
		yield return new WaitForSeconds(0.5f);
        Instantiate(DefeatPopupPrefab);
	}
	#endregion

    #region Game logic
    private RankStar GetScore() {
        int score3GreenCoconut = currentConfigData.IntValueFromGameConfigKey("threeStarRatingReq");
        int score2GreenCoconut = currentConfigData.IntValueFromGameConfigKey("twoStarRatingReq");
        int score1GreenCoconut = currentConfigData.IntValueFromGameConfigKey("oneStarRatingReq");

        // Non-positive config values fall back to 18, 9 and 1 food.
        score3GreenCoconut = score3GreenCoconut <= 0 ? 18 : score3GreenCoconut;
        score2GreenCoconut = score2GreenCoconut <= 0 ? 9 : score2GreenCoconut;
        score1GreenCoconut = score1GreenCoconut <= 0 ? 1 : score1GreenCoconut;

        FoodAltarController foodAltarController = (FoodAltarController) FindObjectOfType(typeof(FoodAltarController));
        RankStar rank = RankStar.One;
        if (foodAltarController != null) {
            int currentGreenCoconut = foodAltarController.CurrentFood;
            // Thresholds are tested in rising order and each match overwrites the last, so the
            // highest met wins; with 1, 9 and 18, food of 10 gives Two. Below all thresholds, or
            // with no altar found, the rank stays One.
            if (currentGreenCoconut >= score1GreenCoconut) {
                rank = RankStar.One;
            } 
            if (currentGreenCoconut >= score2GreenCoconut) {
                rank = RankStar.Two;
            } 
            if (currentGreenCoconut >= score3GreenCoconut) {
                rank = RankStar.Three;
            } 
        }
        
        return rank;
    }

    private void AddBattleCry() {
        // Spawned only with sound effects on, as a sound object at this position that is handed
        // the battle clip.
        if (Singleton<SoundStatus>.Instance.SfxOn == true) {
            GameObject audio = (GameObject) Instantiate(persistingSoundPrefab, transform.position, Quaternion.identity);
            audio.GetComponent<PersistingSoundScript>().audioClip = toBattleAudioClip;
        }
    }
	#endregion
    #endregion

    #region Message Handlers
    /// <summary>
    /// Response of all waves cleared message broadcast throughout the game.
    /// </summary>
    private void OnAllWavesCleared () {
        // Only the server or an offline game acts; the server shows victory locally and relays it,
        // while a client waits for that RPC.
        if (Network.peerType == NetworkPeerType.Server) {
            ShowVictoryScreen();
            GetComponent<NetworkView>().RPC("ShowVictoryScreen", RPCMode.Others);
        } else if (Network.peerType == NetworkPeerType.Disconnected) {
            ShowVictoryScreen();
        }
    }
    
    /// <summary>
    /// Response of food reduced message broadcast throughout the game.
    /// </summary>
    private void OnFoodReduced (FoodAltarController foodAltarController, GameObject monster) {
        // Defeat comes once the altar's food is zero or less, with the same rule as victory: the
        // server relays it, a client waits.
        if (foodAltarController.CurrentFood <= 0) {
            if (Network.peerType == NetworkPeerType.Server) {
                ShowDefeatScreen();
                GetComponent<NetworkView>().RPC("ShowDefeatScreen", RPCMode.Others);
            } else if (Network.peerType == NetworkPeerType.Disconnected) {
                ShowDefeatScreen();
            }
        }
    }
    
    private void OnRestart () {
        // Only the server clears buffered RPCs before a restart.
        if (Network.isServer == true) {
            CleanUpNetwork();
        }
        
        RestartLevel();
    }
    
    private void OnQuit () {
        if (Network.isClient == true || Network.isServer == true) {
            CleanUpNetwork();
        }
        
        LoadLevelMap();
    }
    #endregion
    #region Network Functions
    private void CleanUpNetwork () {
        // Removes buffered RPCs in groups 0 and 1 so they are not delivered to players who connect
        // later.
        Network.RemoveRPCsInGroup(0);
        Network.RemoveRPCsInGroup(1);
    }
    
    private void RestartLevel () {
        int currentStageId = Singleton<GameHandler>.Instance.LevelManager.CurrentStageId;
        // SetupStage runs locally on every restarting peer, playing the battle cry and refreshing
        // cave status before any scene load.
        SetupStage(currentStageId);
        // Offline, or hosting alone, the current scene is reloaded locally. A server with
        // connections first runs SetupStage on the others, then loads GameScene through the
        // network loader. A client does nothing beyond the local SetupStage.
        if (Network.peerType == NetworkPeerType.Disconnected || (Network.isServer == true && Network.connections.Length == 0)) {
            Stage stage = Singleton<GameHandler>.Instance.CavemanConfig.ConfigXml.GetStageWithId(currentStageId);
            Singleton<GameHandler>.Instance.LoadScene(Application.loadedLevelName, true);
        } else if (Network.isServer == true) {
            GetComponent<NetworkView>().RPC("SetupStage", RPCMode.Others, currentStageId);
            Singleton<GameHandler>.Instance.LevelLoadingController.LoadNetworkLevel("GameScene", false);
        }
    }
    #endregion

    #region RPCs (Client Commands)
    /// <summary>
    /// RPC response, shows the victory screen.
    /// </summary>
    [RPC]
    private void ShowVictoryScreen () {
        if (popUpShown == false) {
            popUpShown = true;

            // Clients compute the rank from their own altar, but only the server or an offline
            // game records the cleared stage.
            RankStar rank = GetScore();
            
            if (Network.peerType != NetworkPeerType.Client) {
                Singleton<GameHandler>.Instance.LevelManager.StageCleared(new StageInfo(Singleton<GameHandler>.Instance.LevelManager.CurrentStageId, rank, StageState.Cleared));
            }
            
            FoodAltarController foodAltarController = (FoodAltarController) FindObjectOfType(typeof(FoodAltarController));
            GameObject popup = (GameObject) Instantiate(VictoryPopupPrefab);
            VictoryScreenController screenController = popup.GetComponent<VictoryScreenController>();
            screenController.starRating = rank;
            screenController.remainingFood = foodAltarController.CurrentFood;

            // The same fallbacks as GetScore, so the popup shows the thresholds the rank was
            // judged against.
            int score3GreenCoconut = currentConfigData.IntValueFromGameConfigKey("threeStarRatingReq");
            int score2GreenCoconut = currentConfigData.IntValueFromGameConfigKey("twoStarRatingReq");
            int score1GreenCoconut = currentConfigData.IntValueFromGameConfigKey("oneStarRatingReq");
            
            score3GreenCoconut = score3GreenCoconut <= 0 ? 18 : score3GreenCoconut;
            score2GreenCoconut = score2GreenCoconut <= 0 ? 9 : score2GreenCoconut;
            score1GreenCoconut = score1GreenCoconut <= 0 ? 1 : score1GreenCoconut;

            screenController.oneStarFoodRequirement = score1GreenCoconut;
            screenController.twoStarFoodRequirement = score2GreenCoconut;
            screenController.threeStarFoodRequirement = score3GreenCoconut;

            Messenger.Broadcast("EventStageComplete", MessengerMode.DONT_REQUIRE_LISTENER);
            // Fires half a second before victoryPopupDelay, which also goes to Show; with the
            // default 3 seconds, after 2.5.
            StartCoroutine(SendWinEvent(victoryPopupDelay - 0.5f, rank));
            
            screenController.Show(victoryPopupDelay);
        }
    }
    
    /// <summary>
    /// RPC response, shows the defeat screen.
    /// </summary>
    [RPC]
    private void ShowDefeatScreen () {
        if (popUpShown == false) {
            popUpShown = true;

            // EventLoseStage goes out immediately, while the defeat popup is created after half a
            // second.
            Messenger.Broadcast("EventLoseStage", MessengerMode.DONT_REQUIRE_LISTENER);
            StartCoroutine(DisplayDefeatScreen());
        }
    }
    
    [RPC]
    private void SetupStage (int stageId) {
        // Runs locally on restart, and on clients by RPC when the server restarts with
        // connections.
        AddBattleCry ();
        Singleton<GameHandler>.Instance.LevelManager.RefreshCurrentStageCaveStatus();
    }
    #endregion
    #region Utility
    /// <summary>
    /// Loads the level map.
    /// </summary>
    private void LoadLevelMap () {
        // The server moves everyone through the network loader, a client leaves the lobby before
        // loading the map alone, and offline just loads it.
        if (Network.isServer) {
            Singleton<GameHandler>.Instance.LevelLoadingController.LoadNetworkLevel("LevelMap", false);
        } else if (Network.isClient) {
            Singleton<GameHandler>.Instance.LobbyController.Leave();
            Singleton<GameHandler>.Instance.LoadScene("LevelMap", true);
        } else if (Network.peerType == NetworkPeerType.Disconnected) {
            Singleton<GameHandler>.Instance.LoadScene("LevelMap", true);
        }
    }
    #endregion
}
