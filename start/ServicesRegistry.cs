using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ads;
using MiniJSON;
using UnityEngine;

/// <summary>
/// The Services area: its prefabs and the Landing objects that start the services, the config
/// server stand-in that the game's WWW reaches, and the start's commands for what the phone and
/// its SDKs send to the game.
/// </summary>
public static class ServicesRegistry
{
	// Where the game's URLs go while no server runs: nothing listens there, as on a phone offline.
	private const string Offline = "http://127.0.0.1:1";

	public static ConfigServer Server { get; private set; }

	public static void Register()
	{
		// A launch starts with no config in memory, as a new process does.
		CavemanConfigXML.CurrentGameConfig = null;
		WWW.UrlRewriter = url => url.StartsWith("http") ? (Server != null ? Server.BaseUrl : Offline) + new Uri(url).PathAndQuery : url;
		Engine.RegisterPrefab("FlightErrorPopup", FlightErrorPopupPrefab.Build);
	}

	/// <summary>
	/// Landing's objects that start the services: the app's native-event handler, which keeps
	/// itself across scenes and carries the config sync with it, and the ads SDK's listener.
	/// </summary>
	public static void BuildLandingObjects()
	{
		GameObject app = global::Build.Object("UIApplicationNotificationHandler");
		app.AddComponent<UIApplicationNotificationHandler>();
		app.AddComponent<ConfigSync>();
		global::Build.Object<AdsAppLovinEvents>("AdsApplovinEvents");
	}

	/// <summary>
	/// The config sync button, for LevelMap's settings panel.
	/// </summary>
	public static GameObject AddSyncButton(GameObject parent, Vector3 localPosition)
	{
		tk2dUIItem button = LevelMapRegistry.LabelButton("SyncConfigButton", parent, localPosition, "Sync");
		button.gameObject.AddComponent<SyncConfigController>();
		return button.gameObject;
	}

	/// <summary>
	/// The last sync's date and the config's version (LastSyncController), for a GameScene screen.
	/// </summary>
	public static GameObject AddLastSync(GameObject parent, Vector3 localPosition)
	{
		LastSyncController lastSync = global::Build.Object<LastSyncController>("LastSync", parent);
		lastSync.transform.localPosition = localPosition;
		lastSync.lastSyncDate = global::Build.Text("LastSyncDate", lastSync.gameObject, "");
		lastSync.updateVersion = global::Build.Text("UpdateVersion", lastSync.gameObject, "");
		lastSync.updateVersion.transform.localPosition = new Vector3(0, -20, 0);
		return lastSync.gameObject;
	}

	/// <summary>
	/// LevelMap's service items on its UI: the offline-tuning button (hidden unless show is
	/// ticked) and the performance display (debug builds only).
	/// </summary>
	public static void AddToLevelMap(GameObject ui)
	{
		LevelMapRegistry.LabelButton("OfflineTuningButton", ui, new Vector3(-440, 240, 0), "Offline config").gameObject.AddComponent<OfflineTuningController>();
		PerformanceDisplayScript performance = global::Build.Object<PerformanceDisplayScript>("PerformanceDisplay", ui);
		performance.transform.localPosition = new Vector3(0, 360, 0);
		performance.CPULabel = global::Build.Text("CPULabel", performance.gameObject, "");
		performance.RAMLabel = global::Build.Text("RAMLabel", performance.gameObject, "");
		performance.RAMLabel.transform.localPosition = new Vector3(0, -20, 0);
	}

	/// <summary>
	/// Takes the start's options out of its arguments: --server starts the config server.
	/// </summary>
	public static string[] TakeOptions(string[] args)
	{
		if (args.Contains("--server"))
		{
			StartServer();
		}
		return args.Where(arg => arg != "--server").ToArray();
	}

	public static ConfigServer StartServer()
	{
		StopServer();
		Server = new ConfigServer();
		return Server;
	}

	public static void StopServer()
	{
		if (Server != null)
		{
			Server.Dispose();
			Server = null;
		}
	}

	/// <summary>
	/// The area's commands; false for a command that isn't one of them.
	///   server | server status ok|CODE|WORD | server stop
	///   native EVENT [TEXT or JSON object] | applovin EVENT | pause | resume
	/// </summary>
	public static bool Execute(string[] words, TextWriter output)
	{
		switch (words[0])
		{
			case "server":
				if (words.Length > 1 && words[1] == "stop")
				{
					StopServer();
				}
				else if (words.Length > 2 && words[1] == "status")
				{
					(Server ?? StartServer()).Status = words[2];
				}
				else
				{
					output.WriteLine("server at " + StartServer().BaseUrl);
				}
				return true;
			case "native":
				SendNativeEvent(words[1], words.Length > 2 ? string.Join(" ", words.Skip(2)) : null);
				return true;
			case "applovin":
				SendAdEvent(words[1]);
				return true;
			case "pause":
			case "resume":
				Engine.Pause(words[0] == "pause");
				Engine.Tick();
				return true;
		}
		return false;
	}

	/// <summary>
	/// What the phone's native side does to tell the game of an event: a message to the
	/// NativeCallReceiver object with the event as JSON. A parameter starting with "{" is a JSON
	/// object, any other a string.
	/// </summary>
	public static void SendNativeEvent(string eventName, string parameter)
	{
		Dictionary<string, object> message = new Dictionary<string, object> { { "eventName", eventName } };
		if (parameter != null)
		{
			message["parameter"] = parameter.StartsWith("{") ? Json.Deserialize(parameter) : parameter;
		}
		string method = parameter != null ? "ReceiveFromNativeWithParameter" : "ReceiveFromNativeNoParameter";
		GameObject receiver = GameObject.Find("NativeCallReceiver");
		if (receiver != null)
		{
			receiver.SendMessage(method, Json.Serialize(message));
		}
		Engine.Tick();
	}

	/// <summary>
	/// What the ads SDK does: a message to the listener object the game named.
	/// </summary>
	public static void SendAdEvent(string eventName)
	{
		GameObject listener = GameObject.Find("AdsApplovinEvents");
		if (listener != null)
		{
			listener.SendMessage("onAppLovinEventReceived", eventName);
		}
		Engine.Tick();
	}
}
