/*
 * Builds the stage-selection map once the game handler is ready: it reads stage positions from an
 * XML asset, merges the player's unlocked and cleared stages, keeps those the config marks
 * unlocked, and draws them in id order. The lowest stage gets a marker at once; each later stage
 * gets a footprint connector from the previous one, and the connector's completion callback places
 * that stage's marker. Clicking a marker opens a stage-select popup whose Battle button loads the
 * stage locally or, as network server, tells clients by RPC to load it too.
 */
using UnityEngine;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;

public class StageMapController : MonoBehaviour 
{
	#region Properties
	/// <summary>
	/// Gets or sets the level info xml
	/// </summary>
	public TextAsset levelMapXML;
	public GameObject comingSoonCavePrefab;
	public GameObject stageMarkerPrefab;
	public GameObject stageMarkerConnectorPrefab;
	public GameObject stageSelectPopupPrefab;
	public AudioClip markerSparkleAudioClip;
	public List<string> popupToListen;
	public GameObject restrictedStagePopupPrefab;
	public GameObject persistingSoundPrefab;
	public AudioClip toBattleAudioClip;
	
	/// <summary>
	/// Maps a stage id to its position, connector anchors and footstep count on the map; filled
	/// once from levelMapXML and reused by Refresh.
	/// </summary>
	private Dictionary<int, LevelMapStage> stageMarkerPosition;
	private GameObject stageMarkerHolder;
	private GameObject stageMarkerConnectorHolder;
	private GameObject comingSoonCaveHolder;
	/// <summary>
	/// Id of the stage whose popup was last opened; OnBattleClicked loads this stage, so
	/// OnStageMarkerSelected must have set it first.
	/// </summary>
	private int activeStageId = 0;
	
	private StageMarkerSparkleHandler sparkleHandler;
	
	/// <summary>
	/// Config entry for the stage chosen in the popup; null means no stage is chosen, which also
	/// lets the delayed auto-open go ahead.
	/// </summary>
	private Stage stageSelected;
	/// <summary>
	/// Popup instance opened for stageSelected; OnBattleClicked destroys it when a tutorial stage
	/// is refused.
	/// </summary>
	private GameObject ssGoSelected;
	#endregion

	private const int MARKER_Z_POSITION = 0;
	private const string STAGE_MARKER_HOLDER_NAME = "StageMarkerHolder";
	private const string STAGE_MARKER_CONNECTOR_HOLDER_NAME = "StageMarkerConnector";
	private const string NEXT_SCENE_NAME = "GameScene";
	private const int CONNECTOR_FOOT_PRINT_COUNT = 4;
	private const float CONNECTOR_FOOT_PRINT_STEP_RATE = 0.3f;
	
	private int firstLockedStageId;

	/// <summary>
	/// Cleared by any marker click or info, hero-selection or settings button, so later connector
	/// completions no longer auto-open a popup.
	/// </summary>
	private bool shouldScheduleAutoOpenStageSelect = true;
	/// <summary>
	/// Handle of the pending auto-open so user input can stop it before it fires.
	/// </summary>
	private Coroutine coDelayedStageSelectOpen;

	/// <summary>
	/// Each subscription here is removed in OnDisable with the same handler, so a disabled map does
	/// not react to these button events.
	/// </summary>
	void OnEnable()
	{
		Messenger.AddListener("EVENT_INFO_BUTTON_CLICKED", OnInfoButtonClicked);
		Messenger.AddListener("EVENT_HERO_SELECTION_BUTTON_CLICKED", OnHeroSelectionButtonClicked);
		Messenger.AddListener("EVENT_SETTINGS_BUTTON_CLICKED", OnSettingsButtonClicked);
	}

	void OnDisable()
	{
		Messenger.RemoveListener("EVENT_INFO_BUTTON_CLICKED", OnInfoButtonClicked);
		Messenger.RemoveListener("EVENT_HERO_SELECTION_BUTTON_CLICKED", OnHeroSelectionButtonClicked);
		Messenger.RemoveListener("EVENT_SETTINGS_BUTTON_CLICKED", OnSettingsButtonClicked);
	}

	// Use this for initialization
    void Start()
    {
		StartCoroutine(WaitForGameHandlerStart());
    }

    /// <summary>
    /// Polls once per frame until GameHandler.Instance.VideoAds exists and uses that as the sign
    /// the handler has started; everything after it needs the handler's save data and config. The
    /// holders created here parent markers, connectors and the cave, so Refresh can remove each
    /// group with one Destroy.
    /// </summary>
    private IEnumerator WaitForGameHandlerStart()
    {
        while (GameHandler.Instance.VideoAds == null)
        {
            yield return null;
        }

		firstLockedStageId = 0;
		stageMarkerHolder = new GameObject(STAGE_MARKER_HOLDER_NAME);
		stageMarkerHolder.transform.position = Vector3.zero;
		
		stageMarkerConnectorHolder = new GameObject(STAGE_MARKER_CONNECTOR_HOLDER_NAME);
		stageMarkerHolder.transform.position = Vector3.zero;

		comingSoonCaveHolder = new GameObject("ComingSoonCaveHolder");
		
		sparkleHandler = GetComponent<StageMarkerSparkleHandler>();
		
		// Level data must be loaded before markers, since LoadStageMarkers looks up every position
		// in stageMarkerPosition.
		LoadLevelMapData();
		LoadStageMarkers();
		sparkleHandler.StartRandomSparkleEmittion();

		ResetLobbyName();
		GameHandler.Instance.LobbyController.UpdatePlayerLimit(4);
    }
    
    /// <summary>
    /// Only the server owns the lobby entry; it resets the shown stage to the campfire name with
    /// tutorial flag 0, in the same name$flag form OnBattleClicked writes.
    /// </summary>
    void ResetLobbyName()
    {
    	if (Network.peerType == NetworkPeerType.Server) 
		{
        	GameHandler.Instance.LobbyController.UpdateStageData("*Campfire*$" + 0);
		}
    }

	/// <summary>
	/// Rebuilds the map from the current save data without rereading the XML. StopAllCoroutines
	/// halts animated connectors and any pending auto-open, so none of them add markers or popups
	/// after the holders are replaced. Needs sparkleHandler and stageMarkerPosition from the first
	/// load.
	/// </summary>
	public void Refresh()
	{
		StopAllCoroutines();
		
		Destroy(stageMarkerHolder);
		Destroy(stageMarkerConnectorHolder);
		Destroy(comingSoonCaveHolder);
		
		firstLockedStageId = 0;
		
		sparkleHandler.StopRandomSparkleEmittion();
		
		stageMarkerHolder = new GameObject(STAGE_MARKER_HOLDER_NAME);
		stageMarkerHolder.transform.position = Vector3.zero;
		
		stageMarkerConnectorHolder = new GameObject(STAGE_MARKER_CONNECTOR_HOLDER_NAME);
		stageMarkerHolder.transform.position = Vector3.zero;
		
		comingSoonCaveHolder = new GameObject("ComingSoonCaveHolder");
		
		LoadStageMarkers();
		sparkleHandler.StartRandomSparkleEmittion();
	}

    /// <summary>
    /// Loads the level map data.
    /// </summary>
	private void LoadLevelMapData()
    {
		LevelMap xmlObj = (LevelMap) XmlManager.LoadInstanceAsXml(levelMapXML.text, typeof(LevelMap));		
		
		stageMarkerPosition = new Dictionary<int, LevelMapStage>();
		
		foreach (LevelMapStage stage in xmlObj.Levels)
		{
			// Dictionary.Add throws if the XML lists the same StageId twice.
			stageMarkerPosition.Add(stage.StageId, stage);
		}
	}

	/// <summary>
	/// Loads the stage markers.
	/// </summary>
	private void LoadStageMarkers() 
	{
		// Both save lists are appended, so a stage present in both appears twice in the merged
		// list.
		List<StageInfo> unlockedStages = new List<StageInfo>();
		//populate list from both stored lists
		unlockedStages.AddRange(GameHandler.Instance.UserSaveData.UnlockedStages);
		unlockedStages.AddRange(GameHandler.Instance.UserSaveData.ClearedStages);
		List<StageInfo> stagesToRemove = new List<StageInfo>();
		
		//find all the stages we should remove. We should remove all stages we have in the list that are
		//not set to unlocked in the config.xml
		foreach(StageInfo info in unlockedStages)
		{
			// A save entry whose id has no config stage, or whose config stage has Unlocked other
			// than 1, is dropped.
			bool unlocked = false;
			foreach(Stage stage in GameHandler.Instance.CavemanConfig.ConfigXml.Stages)
			{
				if(info.StageId.Equals(stage.Id))
				{
					if(stage.Unlocked == 1)
						unlocked = true;
					break;
				}
			}
			if(!unlocked)
				stagesToRemove.Add(info);
		}
		
		unlockedStages.RemoveAll(stage => stagesToRemove.Contains(stage));
		
		// sort the unlocked stages by their id so we can add markers in the correct order
		List<StageInfo> sortedUnlockedStages = unlockedStages.OrderBy(o => o.StageId).ToList<StageInfo>();		
		
		// Stages without a position in the XML get nothing. Index 0, the lowest id, gets its
		// marker directly; every later stage only gets a connector from the previous sorted stage,
		// and its marker appears when that connector completes. Example: ids 1, 2, 3 give a marker
		// at 1 and connectors 1→2 and 2→3.
		for (int i = 0; i < sortedUnlockedStages.Count; i++) 
		{
			StageInfo curStageInfo = sortedUnlockedStages[i];
			if (stageMarkerPosition.ContainsKey(curStageInfo.StageId)) 
			{
				LevelMapStage curLevel = stageMarkerPosition[curStageInfo.StageId];
                if (i == 0)
                {
					GameObject newMarker = CreateStageMarker(new Vector3(curLevel.Position.x, curLevel.Position.y, curLevel.Position.z), curStageInfo);
					// CreateStageMarker has already turned NewCleared into Cleared on this same
					// object, so a freshly cleared three-star stage sparkles too.
					if (curStageInfo.State == StageState.Cleared && curStageInfo.Star == RankStar.Three)
					{
						SetupSparkle(newMarker);
					}
                }
                else
                {
                	StageInfo prevStageInfo = sortedUnlockedStages[i - 1];
					LevelMapStage prevLevel = stageMarkerPosition[prevStageInfo.StageId];
					// A newly unlocked stage has its footprints laid one by one; the other listed
					// states get them at once. States not listed get no connector and so no
					// marker.
					if (curStageInfo.State == StageState.NewUnlocked)
					{
						AddConnector(prevLevel, curLevel, curStageInfo, true);
					}
					else if (curStageInfo.State == StageState.Unlocked || curStageInfo.State == StageState.Cleared || curStageInfo.State == StageState.NewCleared)
					{
						AddConnector(prevLevel, curLevel, curStageInfo, false);
					}
                }
			}
		}
		
		// The cave shows only when the highest cleared id is exactly one below comingSoonStageId
		// and that id has a map position. Example: cleared 1 to 7 with comingSoonStageId 8 places
		// the cave at stage 8's position.
		int comingSoonStageId = GameHandler.Instance.CavemanConfig.ConfigXml.IntValueFromGameConfigKey("comingSoonStageId");
		List<StageInfo> sortedClearedStages = GameHandler.Instance.UserSaveData.ClearedStages.OrderBy(o => o.StageId).ToList<StageInfo>();
		// With nothing cleared there is no cave to place.
		if (sortedClearedStages.Count == 0) return;
		StageInfo lastClearedStageInfo = sortedClearedStages.Last();

		if (lastClearedStageInfo.StageId + 1 == comingSoonStageId
			&& stageMarkerPosition.ContainsKey(comingSoonStageId))
		{
			// if the last cleared stage is one stage before the coming soon stage then
			// spawn the coming soon cave
			// connect it to previous stage

			GameObject comingSoonCave = Instantiate(comingSoonCavePrefab) as GameObject;
			comingSoonCave.transform.parent = comingSoonCaveHolder.transform;
			
			LevelMapStage lastClearedLevel = stageMarkerPosition[lastClearedStageInfo.StageId];
			LevelMapStage comingSoonStageMarker = stageMarkerPosition[comingSoonStageId];
			
			comingSoonCave.transform.position = new Vector3(comingSoonStageMarker.Position.x, comingSoonStageMarker.Position.y, comingSoonStageMarker.Position.z);
			// The null StageInfo leaves the connector without a completion callback, so no marker
			// is made at the cave's spot.
			AddConnector(lastClearedLevel, comingSoonStageMarker, null, false);
		}
	}

	/// <summary>
	/// Parents the marker under stageMarkerHolder and wires its click to OnStageMarkerSelected. New
	/// states play their animation once, are stored as settled states and saved, so the animation
	/// does not replay on the next load. Unlocked markers need nothing beyond this.
	/// </summary>
	private GameObject CreateStageMarker(Vector3 location, StageInfo stageInfo) 
	{
		GameObject markerObject = Instantiate(stageMarkerPrefab, location, Quaternion.identity) as GameObject;
		markerObject.transform.parent = stageMarkerHolder.transform;
		StageMarkerController marker = markerObject.GetComponent<StageMarkerController>();
		marker.stageInfo = stageInfo;
		marker.OnMarkerClicked = OnStageMarkerSelected;
		switch(stageInfo.State)
		{
		case StageState.NewUnlocked:
			marker.PlayUnlockAnimation();
			stageInfo.State = StageState.Unlocked;
			GameHandler.Instance.UserSaveData.Save();
			break;
		case StageState.NewCleared:
			marker.PlayClearAnimation(stageInfo.Star);
			stageInfo.State = StageState.Cleared;
			GameHandler.Instance.UserSaveData.Save();
			break;
		case StageState.Cleared:
			marker.SetRank(stageInfo.Star);
			marker.SetCleared();
			break;
		}
		return markerObject;
	}

	/// <summary>
	/// Plays the battle clip through a spawned persisting-sound object rather than this component,
	/// and only when sound effects are on.
	/// </summary>
	private void PlayBattleCry()
	{
		if (Singleton<SoundStatus>.Instance.SfxOn)
		{
			GameObject shootSound = Instantiate(persistingSoundPrefab, transform.position, Quaternion.identity) as GameObject;
			shootSound.GetComponent<PersistingSoundScript>().audioClip = toBattleAudioClip;
		}
	}

	/// <summary>
	/// Builds the path as start position, the end stage's own intermediate anchors, then end
	/// position, and hands it to a connector under stageMarkerConnectorHolder. Only connectors
	/// given a StageInfo report back to OnConnectorCompleted. Animated paths run as a coroutine on
	/// this controller, so Refresh's StopAllCoroutines stops them too.
	/// </summary>
	private void AddConnector(LevelMapStage start, LevelMapStage end, StageInfo stageInfo, bool animated) 
	{
		GameObject connectorObject = Instantiate(stageMarkerConnectorPrefab, Vector3.zero, Quaternion.identity) as GameObject;
		connectorObject.transform.parent = stageMarkerConnectorHolder.transform;
		StageMarkerConnector connector = connectorObject.GetComponent<StageMarkerConnector>();
		connector.stageInfo = stageInfo;
		if (stageInfo != null)
		{
			connector.OnConnectorCompleted = OnConnectorCompleted;
		}
		ConnectorAnchor startAnchor = new ConnectorAnchor(start.Position, start.ConnectorFootStepCount);
		ConnectorAnchor endAnchor = new ConnectorAnchor(end.Position, end.ConnectorFootStepCount);
		List<ConnectorAnchor> anchors = new List<ConnectorAnchor>();
		anchors.Add(startAnchor);
		anchors.AddRange(end.ConnectorAnchors);
		anchors.Add(endAnchor);
		
		if (animated)
		{
			StartCoroutine(connector.CreateFootPrintsAnimated(anchors, CONNECTOR_FOOT_PRINT_STEP_RATE));
		}
		else
		{
			connector.CreateFootPrints(anchors);
		}
	}
	
	/// <summary>
	/// Marks a three-star stage: plays the sparkle clip if effects are on, shows the marker's
	/// sparkle and registers its emitter with sparkleHandler for the random emission.
	/// </summary>
	private void SetupSparkle(GameObject marker)
	{		
		if (Singleton<SoundStatus>.Instance.SfxOn)
		{
			AudioSource.PlayClipAtPoint(markerSparkleAudioClip, transform.position);
		}
		
		StageMarkerController smc = marker.GetComponent<StageMarkerController>();
		smc.ShowSparkle();
		sparkleHandler.AddSparkleEmitter(smc.sparkleHolder.GetComponent<ParticleEmitter>());
	}

	/// <summary>
	/// Places the marker for the stage the connector led to. The state is read before
	/// CreateStageMarker because that call turns NewUnlocked into Unlocked, and the auto-open check
	/// needs the original value.
	/// </summary>
	private void OnConnectorCompleted(StageInfo info)
	{
		StageState originalState = info.State;
		LevelMapStage levelMap = stageMarkerPosition[info.StageId];
		GameObject newMarker = CreateStageMarker(new Vector3(levelMap.Position.x, levelMap.Position.y, levelMap.Position.z), info);
		newMarker.transform.parent = stageMarkerHolder.transform;
		if (info.State == StageState.Cleared && info.Star == RankStar.Three)
		{
			SetupSparkle(newMarker);
		}
		
		if (originalState == StageState.NewUnlocked
			&& shouldScheduleAutoOpenStageSelect)
		{
			coDelayedStageSelectOpen = StartCoroutine(DelayedShowOfStageSelectPopup(newMarker.GetComponent<StageMarkerController>()));
		}
	}

	/// <summary>
	/// Waits one second, then opens the popup only if the player has not chosen a stage meanwhile;
	/// the handle is cleared afterwards so later input does not try to stop a finished coroutine.
	/// </summary>
	private IEnumerator DelayedShowOfStageSelectPopup(StageMarkerController smc)
	{
		yield return new WaitForSeconds(1f);

		if (stageSelected == null)
		{
			OnStageMarkerSelected(smc);
		}

		coDelayedStageSelectOpen = null;
	}


	/// <summary>
	/// Falls back to the level manager's current stage when nothing is selected. A server with
	/// connected clients may not start a tutorial stage: the popup is replaced by the restricted
	/// notice and nothing loads.
	/// </summary>
	private void OnBattleClicked() 
	{
		if (stageSelected == null) {
			stageSelected = GameHandler.Instance.LevelManager.CurrentStage;	
		}

		if(Network.isServer && Network.connections.Length > 0
			&& stageSelected.IsTutorial == 1)
		{
			if (ssGoSelected != null)
			{
				Destroy(ssGoSelected);
				Instantiate(restrictedStagePopupPrefab);
			}
			return;
		}

		// The lobby is left and the stage set up locally before any scene load. Offline, or as a
		// server with no clients, the scene loads directly: tutorial stages with id 2 or 5, or id
		// 1 with hero key mainHero, go to TutorialScene and the rest to GameScene.
		GameHandler.Instance.LobbyController.Leave();
		SetupStage(activeStageId);

		if ((Network.peerType == NetworkPeerType.Disconnected) 
			|| (Network.isServer && Network.connections.Length == 0))
		{
			if(stageSelected.IsTutorial == 1)
			{
				if(activeStageId == 1 && GameHandler.Instance.LevelManager.MainCavemanData.HeroKey.Equals("mainHero")){
					GameHandler.Instance.LoadScene("TutorialScene", true);
				}
				else if(activeStageId == 2){
					GameHandler.Instance.LoadScene("TutorialScene", true);
				}
				else if(activeStageId == 5)
				{
					GameHandler.Instance.LoadScene("TutorialScene", true);
				}
				else
				{
					GameHandler.Instance.LoadScene(NEXT_SCENE_NAME, true);
				}
			}
			else
			{
				GameHandler.Instance.LoadScene(NEXT_SCENE_NAME, true);
			}		
		}
		else if (Network.peerType == NetworkPeerType.Server)
		{
			// With clients connected, SetupStage is sent to each of them with the same stage id
			// before the networked level load.
			GetComponent<NetworkView>().RPC( "SetupStage", RPCMode.Others, activeStageId );
			GameHandler.Instance.LevelLoadingController.LoadNetworkLevel(NEXT_SCENE_NAME, false);
		}
		
		// Sets the lobby's player limit to the current party size and publishes the stage as
		// name$flag.
		if(Network.isServer)
		{
			GameHandler.Instance.LobbyController.UpdatePlayerLimit(Network.connections.Length + 1);
			GameHandler.Instance.LobbyController.UpdateStageData(stageSelected.StageName + "$" + stageSelected.IsTutorial);
		}	
	}
	
	/// <summary>
	/// Clearing stageSelected makes OnBattleClicked fall back to the current stage and lets a
	/// pending auto-open fire; the server puts the lobby back to the campfire entry with a limit of
	/// 4.
	/// </summary>
	private void OnCloseClicked()
	{
		stageSelected = null;
		if(Network.isServer)
		{
			GameHandler.Instance.LobbyController.UpdatePlayerLimit(4);
			GameHandler.Instance.LobbyController.UpdateStageData("*Campfire*$" + 0);
		}
	}

	/// <summary>
	/// Any selection stops a pending auto-open and blocks new ones. For stage ids from 5 up,
	/// missing asset bundles start a download instead of opening the popup.
	/// </summary>
	private void OnStageMarkerSelected(StageMarkerController smc)
	{
		shouldScheduleAutoOpenStageSelect = false;

		if (coDelayedStageSelectOpen != null)
		{
			StopCoroutine(coDelayedStageSelectOpen);
		}

		// check only if this stage requires the asset bundle
		if(smc.stageInfo.StageId >= 5 && GameHandler.Instance.AssetsChecker.useAssetBundle && !GameHandler.Instance.AssetsChecker.AllBundlesDownloaded())
        {
        	// show that the asset bundle is not yet present
            GameHandler.Instance.AssetsChecker.DownloadAllAssetBundles(true);
            return;
        }

		stageSelected = GameHandler.Instance.CavemanConfig.ConfigXml.GetStageWithId(smc.stageInfo.StageId);

		if(Network.isServer && Network.connections.Length > 0
			&& stageSelected.IsTutorial == 1)
		{
			Instantiate(restrictedStagePopupPrefab);
			return;
		}

		activeStageId = smc.stageInfo.StageId;
		ssGoSelected = Instantiate(stageSelectPopupPrefab) as GameObject;
		StageSelectPopupController ssPopup = ssGoSelected.GetComponent<StageSelectPopupController>();
		// The popup shows the config stage's preview and name; the rank appears only for cleared
		// stages.
		ssPopup.PreviewSpriteName = stageSelected.Map.PreviewName;
		if (smc.stageInfo.State == StageState.Cleared)
		{
			ssPopup.Rank = smc.stageInfo.Star;
		}
		ssPopup.StageName = stageSelected.StageName;
		ssPopup.OnBattleClicked = OnBattleClicked;
		ssPopup.OnCloseClicked = OnCloseClicked;

		// The server advertises the chosen stage in the lobby so others see it before Battle is
		// pressed.
		if (Network.isServer)
		{
			GameHandler.Instance.LobbyController.UpdatePlayerLimit(Network.connections.Length + 1);
			GameHandler.Instance.LobbyController.UpdateStageData(stageSelected.StageName + "$" + stageSelected.IsTutorial);
		}
	}
	
	/// <summary>
	/// Marked for RPC so the server can call it on clients; OnBattleClicked also calls it locally.
	/// Allows the tutorial and loads the stage and its map in the level manager.
	/// </summary>
	[RPC]
	private void SetupStage(int stageId) 
    {       
    	PlayBattleCry();
	
		GameHandler.Instance.LevelManager.AllowTutorial = true;
		GameHandler.Instance.LevelManager.LoadStageAndMap(stageId);
	}

	/// <summary>
	/// An info, hero-selection or settings button click cancels the delayed popup the same way a
	/// marker click does.
	/// </summary>
	private void OnInfoButtonClicked()
	{
		shouldScheduleAutoOpenStageSelect = false;
		if (coDelayedStageSelectOpen != null)
		{
			StopCoroutine(coDelayedStageSelectOpen);
		}
	}

	private void OnHeroSelectionButtonClicked()
	{
		shouldScheduleAutoOpenStageSelect = false;
		if (coDelayedStageSelectOpen != null)
		{
			StopCoroutine(coDelayedStageSelectOpen);
		}
	}

	private void OnSettingsButtonClicked()
	{
		shouldScheduleAutoOpenStageSelect = false;
		if (coDelayedStageSelectOpen != null)
		{
			StopCoroutine(coDelayedStageSelectOpen);
		}
	}
}
