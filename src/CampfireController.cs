using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using UnityEngine;

// The campfire of the level map. The players of the lobby sit around it, one seat each, their names
// shown; and once a second it reports whether the local network is up (OnLocalConnectionAvailable).
public class CampfireController : MonoBehaviour
{
	// The seats by CampFireCavemanType (Red, Blue, Yellow, Green); each shows its player's name in the
	// text mesh it holds.
	public List<GameObject> seats;
	public float connectionCheckInterval = 1f;

	public Action<bool> OnLocalConnectionAvailable;

	// Players sit down in the order of their avatars' sprites, player1 to player4: the local player
	// (listed first) is Red, then Yellow, Green and Blue.
	private static readonly CampFireCavemanType[] seatOrder =
	{
		CampFireCavemanType.Red, CampFireCavemanType.Yellow, CampFireCavemanType.Green, CampFireCavemanType.Blue
	};

	private LobbyController lobbyController;
	private float nextCheckTime;

	private void OnEnable()
	{
		lobbyController = Singleton<GameHandler>.Instance.LobbyController;
		lobbyController.OnActiveLobbyPlayersUpdated += ShowPlayers;
		ShowPlayers(lobbyController.ActiveLobbyPlayers);
		nextCheckTime = 0f;
	}

	private void OnDisable()
	{
		lobbyController.OnActiveLobbyPlayersUpdated -= ShowPlayers;
	}

	private void Update()
	{
		if (Time.realtimeSinceStartup < nextCheckTime)
		{
			return;
		}
		nextCheckTime = Time.realtimeSinceStartup + connectionCheckInterval;
		if (OnLocalConnectionAvailable != null)
		{
			OnLocalConnectionAvailable(LocalConnectionAvailable());
		}
	}

	private void ShowPlayers(List<PlayerInfo> players)
	{
		foreach (GameObject seat in seats)
		{
			seat.SetActive(false);
		}
		for (int i = 0; i < players.Count && i < seatOrder.Length; i++)
		{
			players[i].camperType = seatOrder[i];
			int index = (int)seatOrder[i];
			if (index >= seats.Count)
			{
				continue;
			}
			seats[index].SetActive(true);
			tk2dTextMesh nameTextMesh = seats[index].GetComponentInChildren<tk2dTextMesh>();
			if (nameTextMesh != null)
			{
				nameTextMesh.text = players[i].username;
				nameTextMesh.Commit();
			}
		}
	}

	// The games of this machine meet over its loopback network, so that is the local network that
	// must be up.
	private static bool LocalConnectionAvailable()
	{
		foreach (NetworkInterface networkInterface in NetworkInterface.GetAllNetworkInterfaces())
		{
			if (networkInterface.NetworkInterfaceType == NetworkInterfaceType.Loopback
				&& networkInterface.OperationalStatus != OperationalStatus.Down)
			{
				return true;
			}
		}
		return false;
	}
}
