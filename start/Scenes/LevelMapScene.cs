/*
 * Builds the stage map scene: the cameras, the background and the music starter. A UI root is set
 * on the UIElements layer, and the lobby is added to it before StageMapController is made. Then
 * come the stage map with its XML layout and prefabs, and the hero, settings, info and service
 * buttons. Settings builds the slide-out panel: a toggle button, eight items stacked above it, and
 * a list of those items given to the slider.
 */
using UnityEngine;

/// <summary>
/// LevelMap: the stage map with its markers, the hero, settings and info buttons, and its music.
/// </summary>
public static class LevelMapScene
{
	public static void Build()
	{
		global::Build.Cameras();
		// The map is laid out in 0..1024 x 0..768.
		GameObject.FindWithTag("MainCamera").transform.position = new Vector3(512, 384, -10);
		// At z 10 the background lies behind anything at z 0, as seen by the camera at z -10.
		global::Build.Sprite("MapBackground", null, "levelmap_background").transform.position = new Vector3(512, 384, 10);
		global::Build.Object<BGMStarter>("BGMStarter").music = global::Build.Asset<AudioClip>("levelmap_music");

		// The lobby starts before the stage map, which gives an existing lobby its stage.
		GameObject ui = global::Build.Object("LevelMapUI");
		ui.layer = LayerMask.NameToLayer("UIElements");
		LobbyRegistry.AddToLevelMap(ui);

		StageMapController stageMap = global::Build.Object<StageMapController>("StageMap");
		stageMap.gameObject.AddComponent<StageMarkerSparkleHandler>();
		// Besides its fields, the stage map object gets a sparkle handler and a NetworkView.
		stageMap.gameObject.AddComponent<NetworkView>();
		stageMap.levelMapXML = global::Build.Asset<TextAsset>("LevelMap");
		stageMap.stageMarkerPrefab = global::Build.Asset<GameObject>("StageMarker");
		stageMap.stageMarkerConnectorPrefab = global::Build.Asset<GameObject>("StageMarkerConnector");
		stageMap.comingSoonCavePrefab = global::Build.Asset<GameObject>("ComingSoonCave");
		stageMap.stageSelectPopupPrefab = global::Build.Asset<GameObject>("StageSelectPopup");
		stageMap.restrictedStagePopupPrefab = global::Build.Asset<GameObject>("RestrictedStagePopup");
		stageMap.persistingSoundPrefab = global::Build.Asset<GameObject>("PersistingSound");
		stageMap.markerSparkleAudioClip = global::Build.Asset<AudioClip>("marker_sparkle");
		stageMap.toBattleAudioClip = global::Build.Asset<AudioClip>("to_battle");

		// The Heroes button (-440, -320) and the settings slider (440, -320) mirror each other in
		// the bottom corners.
		tk2dUIItem heroButton = LevelMapRegistry.LabelButton("HeroSelectionButton", ui, new Vector3(-440, -320, 0), "Heroes");
		heroButton.gameObject.AddComponent<HeroSelectionButtonController>().HeroSelectionPrefab = global::Build.Asset<GameObject>("HeroSelection");
		Settings(ui);
		EncyclopediaRegistry.AddInfoButton(ui);
		ServicesRegistry.AddToLevelMap(ui);
	}

	/// <summary>
	/// The settings panel: its button slides it out and in; its items show only while it is out.
	/// </summary>
	private static void Settings(GameObject ui)
	{
		SettingsSliderController slider = global::Build.Object<SettingsSliderController>("SettingsSlider", ui);
		GameObject root = slider.gameObject;
		// The Animation component is added to the slider root itself, the object that holds the
		// panel.
		root.transform.localPosition = new Vector3(440, -320, 0);
		root.AddComponent<Animation>();

		tk2dUIToggleButton settingsButton = LevelMapRegistry.Toggle("SettingsButton", root, Vector3.zero, "settings");
		// The settings toggle starts off, matching the closed panel.
		settingsButton.IsOn = false;
		settingsButton.gameObject.AddComponent<SettingsButtonController>();

		tk2dUIItem close = LevelMapRegistry.LabelButton("SettingsClose", root, new Vector3(0, 560, 0), "X");
		// The close handler sits on the X button and is given that button and the settings toggle.
		SettingsOverallButtonController overall = close.gameObject.AddComponent<SettingsOverallButtonController>();
		overall.CloseButton = close.gameObject;
		overall.SettingsButton = settingsButton.gameObject;

		// The panel items stack upward from the toggle at y 0, 80 apart. Music is at 80, sound at
		// 160, notification at 240, About us at 320, More games at 400, the update info at 480, X
		// at 560 and Sync at 640.
		GameObject music = LevelMapRegistry.Toggle("Music", root, new Vector3(0, 80, 0), "music").gameObject;
		music.AddComponent<BgmButtonController>();
		GameObject sound = LevelMapRegistry.Toggle("Sound", root, new Vector3(0, 160, 0), "sound").gameObject;
		sound.AddComponent<SfxButtonController>();
		tk2dUIToggleButton notificationToggle = LevelMapRegistry.Toggle("Notification", root, new Vector3(0, 240, 0), "notification");
		notificationToggle.gameObject.AddComponent<NotificationButtonController>().button = notificationToggle;

		tk2dUIItem aboutUs = LevelMapRegistry.LabelButton("AboutUs", root, new Vector3(0, 320, 0), "About us");
		aboutUs.gameObject.AddComponent<AboutUsButtonController>().creditsPrefab = global::Build.Asset<GameObject>("Credits");
		tk2dUIItem moreGames = LevelMapRegistry.LabelButton("MoreGames", root, new Vector3(0, 400, 0), "More games");
		moreGames.gameObject.AddComponent<MoreGamesController>();

		LatestUpdateController latest = global::Build.Object<LatestUpdateController>("LatestUpdate", root);
		latest.transform.localPosition = new Vector3(0, 480, 0);
		latest.buildVersionButton = LevelMapRegistry.LabelButton("BuildVersion", latest.gameObject, Vector3.zero, "");
		// For each label button, the update controller is given the button, the tk2dTextMesh on
		// the button's own object, and its GameObject. Both label buttons sit at the LatestUpdate
		// origin.
		latest.buildVersion = latest.buildVersionButton.GetComponent<tk2dTextMesh>();
		latest.buildVersionGO = latest.buildVersionButton.gameObject;
		latest.configLastSyncButton = LevelMapRegistry.LabelButton("ConfigLastSync", latest.gameObject, Vector3.zero, "");
		latest.configLastSync = latest.configLastSyncButton.GetComponent<tk2dTextMesh>();
		latest.configLastSyncGO = latest.configLastSyncButton.gameObject;

		GameObject sync = ServicesRegistry.AddSyncButton(root, new Vector3(0, 640, 0));

		// Lists the eight items placed above, each by its GameObject. The settings toggle is not
		// in the list.
		slider.settingsItems = new[] { close.gameObject, music, sound, notificationToggle.gameObject, aboutUs.gameObject, moreGames.gameObject, latest.gameObject, sync };
		// Runs only after settingsItems is set, and is given the slider itself.
		LobbyRegistry.AddWifiButton(slider);
	}
}
