using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The Lobby area's scenes and prefabs.
/// </summary>
public static class LobbyRegistry
{
	public static void Register()
	{
		// The lobbies' announcements go to this machine, where every game hears them, unless
		// GAME_BROADCAST names another broadcast address (a local network's, to play between devices).
		LocalNetworkController.BroadcastAddress = Environment.GetEnvironmentVariable("GAME_BROADCAST") ?? "127.255.255.255";
		Engine.RegisterPrefab("LobbyScreen", LobbyScreenPrefab.Build);
		Engine.RegisterPrefab("KickPlayerPopUp", LobbyKickPopUpPrefab.Build);
		Engine.RegisterPrefab("KickPlayerConfirmation", LobbyKickConfirmationPrefab.Build);
	}

	/// <summary>
	/// The lobby's objects on the stage map: campfire, lobby handler, lobby button, and the Wi-Fi
	/// toggle in the settings slider when the map has one.
	/// </summary>
	public static void AddToLevelMap(GameObject parent)
	{
		// On the map, left of the trail.
		GameObject campfire = Build.Sprite("Campfire", null, "campfire").gameObject;
		CampfireController campfireController = campfire.AddComponent<CampfireController>();
		campfireController.seats = new List<GameObject>();
		// The seats by CampFireCavemanType, each showing its player's name.
		string[] colors = { "Red", "Blue", "Yellow", "Green" };
		for (int i = 0; i < colors.Length; i++)
		{
			GameObject seat = Build.Sprite(colors[i], campfire, "campfire_caveman_" + colors[i].ToLowerInvariant()).gameObject;
			seat.transform.localPosition = new Vector3(Mathf.Cos(i * Mathf.PI / 2) * 80, Mathf.Sin(i * Mathf.PI / 2) * 60, 0);
			Build.Text(colors[i] + "PlayerName", seat, string.Empty).transform.localPosition = new Vector3(0, 40, 0);
			campfireController.seats.Add(seat);
		}
		campfire.transform.position = new Vector3(140, 420, 0);

		LobbyHandler handler = Build.Object<LobbyHandler>("LobbyHandler", parent);
		handler.gamelobbyUIPrefab = Build.Asset<GameObject>("LobbyScreen");
		handler.Campfire = campfire;

		tk2dUIItem lobbyButton = Build.Button("LobbyButton", parent, new Vector3(440, 320, 0));
		lobbyButton.gameObject.AddComponent<tk2dSprite>().SetSprite("lobby_button");
		lobbyButton.sendMessageTarget = handler.gameObject;
		lobbyButton.SendMessageOnClickMethodName = "ShowLobby";

		SettingsSliderController slider = UnityEngine.Object.FindObjectOfType<SettingsSliderController>();
		if (slider != null)
		{
			AddWifiButton(slider);
		}
	}

	/// <summary>
	/// Called by the level scene's builder once the other areas have added their parts: what keeps
	/// a networked game in step. The server's monster spawns, its pebbles, each god ability's casts
	/// and the item abilities go to the other players through these objects' views.
	/// </summary>
	public static void AddToGameScene(GameObject gameController)
	{
		GameController controller = gameController.GetComponent<GameController>();
		MonsterSpawner spawner = UnityEngine.Object.FindObjectOfType<MonsterSpawner>();
		spawner.gameObject.AddComponent<NetworkView>();
		spawner.gameObject.AddComponent<NetworkMonsterSpawner>().monsterSpawner = spawner;

		controller.playerCurrencyHandler.gameObject.AddComponent<NetworkPlayerCurrencyHandler>().playerCurrencyHandler = controller.playerCurrencyHandler;

		foreach (GodAbilityController ability in controller.godAbilityManager.godAbilityControllers)
		{
			NetworkGodAbilityController network = ability.gameObject.AddComponent<NetworkGodAbilityController>();
			network.godAbilityController = ability;
			ability.gameObject.AddComponent<NetworkView>().observed = network;
		}

		AbilitiesRPC abilities = Build.Object<AbilitiesRPC>("AbilitiesMultiplayer");
		abilities.gameObject.AddComponent<NetworkView>();
		abilities.gameObject.AddComponent<AbilitiesMultiplayerHandler>().abilitiesRPC = abilities;
		abilities.abilitiesMultiplayerHandler = abilities.GetComponent<AbilitiesMultiplayerHandler>();
	}

	/// <summary>
	/// The Wi-Fi toggle, one of the slider's settings items, and the pop-up it shows when offline.
	/// </summary>
	public static void AddWifiButton(SettingsSliderController slider)
	{
		if (slider.GetComponentInChildren<WifiButtonController>(true) != null)
		{
			return;
		}
		GameObject popUp = Build.Sprite("OfflinePopUp", slider.gameObject, "offline_popup").gameObject;
		popUp.AddComponent<Animation>();
		Build.Text("OfflineMessage", popUp, string.Empty).transform.localPosition = Vector3.zero;
		popUp.SetActive(false);

		tk2dUIItem item = Build.Button("WifiButton", slider.gameObject, new Vector3(-100, 80, 0));
		tk2dUIToggleButton toggle = item.gameObject.AddComponent<tk2dUIToggleButton>();
		toggle.onStateGO = Build.Sprite("WifiOn", item.gameObject, "wifi_on").gameObject;
		toggle.offStateGO = Build.Sprite("WifiOff", item.gameObject, "wifi_off").gameObject;
		toggle.onStateGO.transform.localPosition = Vector3.zero;
		toggle.offStateGO.transform.localPosition = Vector3.zero;
		item.gameObject.AddComponent<WifiButtonController>().offlinePopUp = popUp;

		GameObject[] items = slider.settingsItems ?? new GameObject[0];
		Array.Resize(ref items, items.Length + 1);
		items[items.Length - 1] = item.gameObject;
		slider.settingsItems = items;
	}
}
