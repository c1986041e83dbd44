/// <summary>
/// Holds string names for native calls: NativeInterfaceClasses mixes class names with method names,
/// and NativeInterfaceEvents holds incoming event names. Method strings ending in colons use
/// selector form, with one colon per argument. Most event values drop the Event prefix and differ
/// from their constant names.
/// </summary>
internal static class NativeInterfaceClasses {
    public const string LoadingScreenHandler = "LoadingScreenHandler";
    public const string OffLineTuningInterface = "OffLineTuningInterface";
    public const string AppInfo = "AppInfo";
    public const string UserVoiceHelper = "UserVoiceHelper";
    /// <summary>
    /// Same value as AndroidNativeInterfaceClasses.StoreManager.
    /// </summary>
    public const string StoreManager = "StoreManager";
    public const string FacebookAppEventHandler = "FacebookAppEventHandler";
    public const string MoreGamesHelper = "MoreGamesHelper";
    /// <summary>
    /// Method name rather than class name; unlike openURL below, it has no trailing colon.
    /// </summary>
    public const string openMoreGamesURL = "openMoreGamesURL";
    public const string kaErrorLog = "kaErrorLog";
    public const string setIsDebug = "setIsDebug";
    /// <summary>
    /// Two colons, so the call takes two arguments, logError and description.
    /// </summary>
    public const string logErrorDescription = "logError:description:";
    public const string clearCache = "clearCache";
    public const string FlightHandler = "FlightHandler";
    public const string requestFlightData = "requestFlightData";
    public const string MetricsManager = "MetricsManager";
    public const string startFlurrySession = "startFlurrySession";
    public const string setFlightVersion = "setFlightVersion";
    /// <summary>
    /// Three arguments: event name, category and parameters.
    /// </summary>
    public const string logEventWithNameCategoryParameters = "logEventWithName:category:parameters:";
    public const string VersionMismatch = "VersionMismatch";
    public const string isVersionMismatch = "isVersionMismatch";
    public const string URLHelper = "URLHelper";
    /// <summary>
    /// One argument after the colon, the URL.
    /// </summary>
    public const string openURL = "openURL:";
    public const string RedeemCreditsHelper = "RedeemCreditsHelper";
    public const string check = "check";
}

internal static class NativeInterfaceEvents {
    /// <summary>
    /// Values end in IOS and omit the Event prefix used by the constant names.
    /// </summary>
    public const string EventFlightManagerSuccess = "OnSuccessDownloadingFlightDataIOS";
    public const string EventFlightManagerFailed = "OnFailDownloadingFlightDataIOS";
    /// <summary>
    /// Value DidReceiveCredits bears no Redeem or Event prefix.
    /// </summary>
    public const string EventRedeemCreditsDidReceive = "DidReceiveCredits";

    // Application
    public const string EventOnAppLaunch = "OnApplicationLaunch";
    /// <summary>
    /// Each lifecycle value expands the App in its constant name to Application.
    /// </summary>
    public const string EventOnAppOpenURL = "OnApplicationOpenURL";
    public const string EventOnAppDidReceiveLocalNotification = "OnApplicationDidReceiveLocalNotification";
    public const string EventOnAppDidRegisterForRemoteNotifications = "OnApplicationDidRegisterForRemoteNotifications";
    public const string EventOnAppDidFailToRegisterForRemoteNotifications = "OnApplicationDidFailToRegisterForRemoteNotifications";
    public const string EventOnAppDidReceiveRemoteNotification = "OnApplicationDidReceiveRemoteNotification";
    public const string EventOnAppWillEnterForeground = "OnApplicationWillEnterForeground";
    public const string EventOnAppDidBecomeActive = "OnApplicationDidBecomeActive";
    public const string EventOnAppWillResignActive = "OnApplicationWillResignActive";
    public const string EventOnAppDidEnterBackground = "OnApplicationDidEnterBackground";
    public const string EventOnAppWillTerminate = "OnApplicationWillTerminate";

    //Store
    public const string EventOnPurchaseRequestSucceeded = "PurchaseRequestSucceeded";
    /// <summary>
    /// Store results drop the On and Event parts of their constant names.
    /// </summary>
    public const string EventOnPurchaseRequestFailed = "PurchaseRequestFailed";
}
