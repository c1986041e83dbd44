/*
 * Shows the popup for the first-wave countdown. SetMessage picks its text by whether the local
 * player is in the given list, naming lobby players looked up in the GameHandler's active lobby
 * list. SetTime shows the remaining seconds and destroys the popup once the count reaches zero. A
 * click on uiItem only hides it.
 */
using UnityEngine;
using System.Collections.Generic;

public class WaveCompassPopupHandler : MonoBehaviour
{
	public tk2dUIItem uiItem;
	public tk2dTextMesh displayTextMesh;
	public tk2dTextMesh timerTextMesh;

	public const string waitingMessage = "Waiting for {0}\n\u0003\u0003\u0003to initialize first wave..\u0003";
	public const string notificationMessage = "{0} has started the countdown! \nDouble Tap the monster compass now \nto begin the first wave.";
	public const string timerMessage = "First wave starting in {0}...";

	private void OnEnable()
	{
		uiItem.OnClick += HandleOnClick;
	}

	private void OnDisable()
	{
		uiItem.OnClick -= HandleOnClick;
	}

	public void SetMessage(List<NetworkPlayer> playerList, NetworkPlayer player)
	{
		// If the local player is in playerList, the text names lobby players missing from that
		// list; otherwise it names the given player as the one who started the countdown.
		displayTextMesh.text = playerList.Contains(Network.player) ? string.Format(waitingMessage, GetUnreadyPlayerNames(playerList)) : string.Format(notificationMessage, GetPlayerNameByNetworkPlayer(player));
	}

	public void SetTime(int time)
	{
		timerTextMesh.text = string.Format(timerMessage, time);

		if (time <= 0)
		{
			DestroyPopup();
		}
	}

	public void DestroyPopup()
	{
		Destroy(gameObject);
	}

	private string GetPlayerNameByNetworkPlayer(NetworkPlayer player)
	{
		string name = string.Empty;

		// Gives an empty string when no lobby player matches; if several match, the last one wins.
		Singleton<GameHandler>.Instance.LobbyController.ActiveLobbyPlayers.ForEach(p => 
		{ 
			if (p.networkPlayer.Equals(player)) 
			{ 
				name = p.username; 
			} 
		});

		return name;
	}

	private string GetUnreadyPlayerNames(List<NetworkPlayer> playerList)
	{
		List<string> names = new List<string>();

		Singleton<GameHandler>.Instance.LobbyController.ActiveLobbyPlayers.ForEach(p => 
		{ 
			if (!playerList.Contains(p.networkPlayer)) 
			{
				names.Add(p.username);
			}
		});

		string f = string.Empty;

		// Example: names A, B and C give "A B and C " and two names give "A and B ", with no
		// commas and a trailing space.
		if (names.Count > 1)
		{
			for (int i = 0; i < names.Count; i++)
			{
				if (i == names.Count - 1)
				{
					f += "and ";
				}

				f += names[i] + " ";
			}
		}
		else
		{
			f = names.Count == 1 ? names[0] : string.Empty;
		}

		return f;
	}

	private void HandleOnClick()
	{
		// Only deactivates the object, so a later SetTime or DestroyPopup call can still reach it.
		gameObject.SetActive(false);
	}
}
