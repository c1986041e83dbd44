/*
 * Central singleton that creates the game's managers and handlers at startup, wires them to the
 * loaded configuration and save data, and exposes them through read-only properties. Awake adds
 * CavemanConfig first and reads its ConfigXml for each later manager. When the config is refreshed
 * from the server, OnConfigUpdated pushes the new object to the store, god-ability, UserVoice and
 * video-ads helpers. LoadScene and LoadSceneAsync drive scene changes, optionally behind the
 * splash loading screen, which OnLevelWasLoaded hides once the level map is loaded.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Ads.Video;

public class GameHandler : Singleton<GameHandler>
{
	private UserSaveData userSaveData;
	private CavemanConfig cavemanConfig;
	private LevelManager levelManager;
	private StoreManager storeManager;
	private RedeemCredits redeemCredits;
	private GodAbilityHandler godAbilityHandler;
	private LobbyController lobbyController;
	private NetworkLevelLoadingController levelLoadingController;
	private PauseHandler pauseHandler;
	private UserVoiceHandler uservoiceHandler;
	private Camera uiCamera;
	private AssetsChecker assetsChecker;
	private FacebookAppEventsManager facebookAppEventsManager;
	private ScreenTimeoutHandler screenTimeoutHandler;
	private SplashScreenHandler splashScreenHandler;
	private AdsVideo videoAds;
	private VideoAdsHelper videoAdsHelper;
    private NotificationManager notificationManager;

	public string NextScene = string.Empty;

	public NetworkLevelLoadingController LevelLoadingController
	{
		get { return levelLoadingController; }
	}

	public LobbyController LobbyController
	{
		get { return lobbyController; }
	}

	public UserSaveData UserSaveData
	{
		get { return userSaveData; } 
		set { userSaveData = value; }
	}

	public CavemanConfig CavemanConfig
	{
		get { return cavemanConfig; }
	}

	public LevelManager LevelManager
	{
		get { return levelManager; }
	}

	public StoreManager StoreManager
	{
		get { return storeManager; }
	}
	public RedeemCredits RedeemCredits
	{
		get { return redeemCredits; }
	}

	public GodAbilityHandler GodAbilityHandler
	{
		get { return godAbilityHandler; }
	}

	public PauseHandler PauseHandler
	{
		get { return pauseHandler; }
	}

	public UserVoiceHandler UserVoiceHandler
	{
		get { return uservoiceHandler; }
	}

	public SplashScreenHandler SplashScreenHandler
	{
		get { return splashScreenHandler; }
	}

	public Camera UICamera
	{
		get 
		{
			if (uiCamera == null)
			{
				// Resolved on first use from the tk2d camera that renders the UIElements layer,
				// then cached.
				uiCamera = tk2dCamera.CameraForLayer(LayerMask.NameToLayer("UIElements")).GetComponent<Camera>();
			}
			return uiCamera;
		}
	}

	public AssetsChecker AssetsChecker
	{
		get { return assetsChecker; }
	}

	public FacebookAppEventsManager FacebookAppEventsManager
	{
		get { return facebookAppEventsManager; }
	}
	public ScreenTimeoutHandler ScreenTimeoutHandler
	{
		get { return screenTimeoutHandler; }
	}

    public AdsVideo VideoAds
    {
        get { return videoAds; }
    }

    public NotificationManager NotificationManager
    {
        get { return notificationManager; }
    }

	void Awake()
	{
		// On an active object, AddComponent runs CavemanConfig's Awake immediately, which loads
		// ConfigXml; every later line here that reads cavemanConfig.ConfigXml relies on that.
		// Subscribing right away lets later server updates reach OnConfigUpdated.
		cavemanConfig = gameObject.AddComponent<CavemanConfig>();
		cavemanConfig.OnConfigUpdated += OnConfigUpdated;

		userSaveData = UserSaveData.Load (CavemanConfig);
		userSaveData.Save();

		levelManager = new LevelManager();
		levelManager.Config = cavemanConfig.ConfigXml;
		pauseHandler = gameObject.AddComponent<PauseHandler>();
		levelManager.UserData = userSaveData;

		storeManager = gameObject.AddComponent<StoreManager> ();
		// The List constructor copies the config's products, so the store holds its own list
		// rather than the config's array.
		storeManager.Products = new List<IAP>(cavemanConfig.ConfigXml.IapsAndroid);
		storeManager.saveData = UserSaveData;

		godAbilityHandler = gameObject.AddComponent<GodAbilityHandler> ();
		godAbilityHandler.user = UserSaveData;
		godAbilityHandler.config = cavemanConfig.ConfigXml;
		splashScreenHandler = new SplashScreenHandler();

		MetricsManager.StartSession();

		redeemCredits = gameObject.AddComponent<RedeemCredits> ();
		lobbyController = gameObject.AddComponent<LobbyController>();
		levelLoadingController = gameObject.AddComponent<NetworkLevelLoadingController>();

		uservoiceHandler = gameObject.AddComponent<UserVoiceHandler>();
		uservoiceHandler.Config = cavemanConfig.ConfigXml;

		assetsChecker = gameObject.AddComponent<AssetsChecker>();

		facebookAppEventsManager = gameObject.AddComponent<FacebookAppEventsManager>();
		facebookAppEventsManager.Initialize(cavemanConfig.ConfigXml);

		videoAds = new AdsVideo();
		videoAdsHelper = new VideoAdsHelper();
		videoAdsHelper.Ads = cavemanConfig.ConfigXml.AdsAndroid;

		screenTimeoutHandler = gameObject.AddComponent<ScreenTimeoutHandler>();

        notificationManager = gameObject.AddComponent<NotificationManager>();

		ErrorLog.Start();
	}

	void OnApplicationPause(bool pause)
	{
		if (!pause && cavemanConfig != null)
		{
		}
	}

	// Hides current loading screen if it exits
	void OnLevelWasLoaded(int level)
	{
		// Only the LevelMap scene restores normal time scale and hides the loading screen; other
		// levels leave both as they are.
		if (Application.loadedLevelName.Equals("LevelMap"))
		{
			Time.timeScale = 1;
			splashScreenHandler.HideLoadingScene(1);
		}
	}

	public void LoadScene(string scene, bool addLoadingScreen)
	{
		pauseHandler.Reset();

		// Stored flower patches are cleared and saved only when the cheat key exists and is set to
		// 0; a missing key or any other value keeps them.
		if (PlayerPrefs.HasKey(FlowerPatchCheat.FlowerPatchCheatKey) && 
			PlayerPrefs.GetInt(FlowerPatchCheat.FlowerPatchCheatKey) == 0)
		{
			// Reset collected flower pathces
			userSaveData.ClearCollectedFlowerPatches();
			userSaveData.Save();
		}

		// With a loading screen the load is deferred: the target is kept in NextScene and loaded
		// by OnLoadingSceneAppearAnimCompleted once the screen's show animation finishes.
		if (addLoadingScreen)
		{
			NextScene = scene;
			splashScreenHandler.OnShowScreenAnimationCompleted = OnLoadingSceneAppearAnimCompleted;
			splashScreenHandler.ShowLoadingScene(true, true);
		}
		else
		{
			StartCoroutine(LoadSceneAsync(scene));	
		}
	}

	void OnLoadingSceneAppearAnimCompleted()
	{
		StartCoroutine(LoadSceneAsync(NextScene));
	}

	IEnumerator LoadSceneAsync (string scene)
	{
		// Activation is held back while the load starts. Yielding the isDone bool resumes the
		// coroutine on the next frame, after which activation is allowed, so the scene switches as
		// soon as loading completes.
		AsyncOperation asyncLoad = Application.LoadLevelAsync(scene);
		asyncLoad.allowSceneActivation = false;
		yield return asyncLoad.isDone;
		asyncLoad.allowSceneActivation = true;
	}

	void OnConfigUpdated(CavemanConfigXML config)
	{
		// The level manager and the Facebook events manager are not updated here; the level
		// manager gets the new config only through UpdateLevelManagerConfig.
		storeManager.Products = new List<IAP>(config.IapsAndroid);
		godAbilityHandler.config = config;
		uservoiceHandler.Config = config;
		videoAdsHelper.Ads = cavemanConfig.ConfigXml.AdsAndroid;
	}

	public void UpdateLevelManagerConfig()
	{
		levelManager.Config = cavemanConfig.ConfigXml;
	}

	public void UnloadResources()
	{
		levelManager.UnloadLoadedAssets();
	}
}
