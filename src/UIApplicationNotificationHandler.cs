/*
 * Receives application lifecycle and notification callbacks from native code through
 * NativeInterface, along with Unity focus changes, and turns them into launch and exit metrics and
 * Messenger broadcasts. A single instance persists across scene loads; the Instance getter or
 * Awake registers all native listeners, and later copies destroy themselves. Becoming active also
 * asks RedeemCredits to check for pending credits when that feature is enabled in config. Several
 * registered callbacks do nothing.
 */
using UnityEngine;

using System.Collections.Generic;

public class UIApplicationNotificationHandler : MonoBehaviour {

	/// <summary>
	/// Messenger event names for other objects to listen to; the matching handlers below broadcast
	/// them.
	/// </summary>
	public static string APPLICATION_WILL_RESIGN_ACTIVE = "APPLICATION_WILL_RESIGN_ACTIVE";
	public static string APPLICATION_DID_BECOME_ACTIVE = "APPLICATION_DID_BECOME_ACTIVE";

	private static UIApplicationNotificationHandler instance;

	public static UIApplicationNotificationHandler Instance {
		get {
			if (instance == null) {
				// On first access the object is found in the scene rather than created, so one
				// must already exist, or instance.gameObject throws NullReferenceException. It is
				// then kept across loads and its listeners are registered.
				instance = GameObject.FindObjectOfType<UIApplicationNotificationHandler>();

				DontDestroyOnLoad(instance.gameObject);
				instance.AddNativeCallListener();
			}

			return instance;
		}
	}

	void Awake () {
		// Reading Instance runs the getter above, which on first access finds an object of this
		// type, keeps it and registers its listeners; when the found object is another one, this
		// copy is destroyed.
		if (Instance == null) { // instance is not there
			instance = this;
			DontDestroyOnLoad (gameObject);
			AddNativeCallListener();
		} else if (instance != this) {
			// there is another instance
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// Each registration maps a native message name to a handler; the generic ones receive a string
	/// or dictionary payload, the others none.
	/// </summary>
	void AddNativeCallListener () {
		// native call

		// launch
		NativeInterface.AddNativeCallListener<string>(this, 
		                                              "OnApplicationLaunch", 
		                                              OnApplicationLaunch);
		// open url
		NativeInterface.AddNativeCallListener<string>(this, 
		                                              "OnApplicationOpenURL", 
		                                              OnApplicationOpenURL);
		// local notification
		NativeInterface.AddNativeCallListener(this, 
		                                      "OnApplicationDidReceiveLocalNotification",
		                                      OnApplicationDidReceiveLocalNotification);
		// remote notification
		NativeInterface.AddNativeCallListener<string>(this, 
		                                              "OnApplicationDidRegisterForRemoteNotifications",
		                                              OnApplicationDidRegisterForRemoteNotifications);

		NativeInterface.AddNativeCallListener<string>(this, 
		                                              "OnApplicationDidFailToRegisterForRemoteNotifications",
		                                              OnApplicationDidFailToRegisterForRemoteNotifications);
		
		NativeInterface.AddNativeCallListener<Dictionary<string, object>>(this, 
		                                                                  "OnApplicationDidReceiveRemoteNotification",
		                                                                  OnApplicationDidReceiveRemoteNotification);
		
		NativeInterface.AddNativeCallListener(this, 
		                                      "OnApplicationWillEnterForeground",
		                                      OnApplicationWillEnterForeground);
		
		NativeInterface.AddNativeCallListener(this, 
		                                      "OnApplicationDidBecomeActive",
		                                      OnApplicationDidBecomeActive);
		
		NativeInterface.AddNativeCallListener(this, 
		                                      "OnApplicationWillResignActive",
		                                      OnApplicationWillResignActive);
		
		NativeInterface.AddNativeCallListener(this,
		                                      "OnApplicationDidEnterBackground",
		                                      OnApplicationDidEnterBackground);
		
		NativeInterface.AddNativeCallListener(this,
		                                      "OnApplicationWillTerminate",
		                                      OnApplicationWillTerminate);
	}

	void OnApplicationFocus (bool focusStatus) {
		// for mac os
		if (focusStatus) {
			// Unity focus changes reuse the native handlers, so gaining focus logs a normal launch
			// and broadcasts APPLICATION_DID_BECOME_ACTIVE just as the native callback does.
			OnApplicationDidBecomeActive();
		} else {
			OnApplicationWillResignActive();
		}
	}

	void OnApplicationLaunch (string launchOption) {
		// The launch option string picks the launch type: local notification, remote notification,
		// or normal for anything else.
		if (launchOption.Equals("UIApplicationLaunchOptionsLocalNotificationKey")) {
			// log -- app launch because of local notification

			MetricsManager.LogLaunchGameEvent(MetricsLaunchTypes.LAUNCHTYPE_LOCAL_NOTIFICATION);

		} else if (launchOption.Equals("UIApplicationLaunchOptionsRemoteNotificationKey")) {
			// log -- app launch because of remote notification

			MetricsManager.LogLaunchGameEvent(MetricsLaunchTypes.LAUNCHTYPE_PUSH_NOTIFICATION);

		} else {
			MetricsManager.LogLaunchGameEvent(MetricsLaunchTypes.LAUNCHTYPE_NORMAL);
		}
	}
	
	void OnApplicationOpenURL (string url) {
		MetricsManager.LogLaunchGameEvent(MetricsLaunchTypes.LAUNCHTYPE_URL_SCHEME);
	}

	void OnApplicationDidReceiveLocalNotification () {
		MetricsManager.LogLaunchGameEvent(MetricsLaunchTypes.LAUNCHTYPE_LOCAL_NOTIFICATION);
	}

	void OnApplicationDidRegisterForRemoteNotifications (string deviceToken) {
    }
	
    void OnApplicationDidFailToRegisterForRemoteNotifications (string errorDescription) {
    }
	
    void OnApplicationDidReceiveRemoteNotification (Dictionary<string, object> userInfo) {
    }
	
	void OnApplicationWillEnterForeground () {
	}
	
	void OnApplicationDidBecomeActive () {
		// Logged as a normal launch on every activation, not only the first.
		MetricsManager.LogLaunchGameEvent(MetricsLaunchTypes.LAUNCHTYPE_NORMAL);

		// RedeemCredits.Check calls the native helper, whose answer arrives later in
		// RedeemCredits.DidReceiveCredits.
		if (Singleton<GameHandler>.Instance.CavemanConfig.ConfigXml.EnableFeatures.IsEnabled("redeemCredits")) {

			// handle redeem credits

			Singleton<GameHandler>.Instance.RedeemCredits.Check();
		}

		Messenger.Broadcast(APPLICATION_DID_BECOME_ACTIVE, MessengerMode.DONT_REQUIRE_LISTENER);
	}
	
    void OnApplicationWillResignActive () {
		// Leaving the app is logged as an exit before listeners are told.
		MetricsManager.LogExitGameEvent();
		Messenger.Broadcast(APPLICATION_WILL_RESIGN_ACTIVE, MessengerMode.DONT_REQUIRE_LISTENER);
	}
	
    void OnApplicationDidEnterBackground () {
	}
	
    void OnApplicationWillTerminate () {
	}
}
