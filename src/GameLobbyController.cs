using System;
using System.Collections.Generic;
using UnityEngine;

// The lobby screen: this player's own lobby name, which can be changed, and the list of lobbies found
// on the local network, one row each (name, players and limit, stage). A tapped row is selected (the
// first open lobby is at first); Join joins the selected lobby, and the screen closes once connected.
public class GameLobbyController : MonoBehaviour
{
	// An inactive row with a tk2dUIItem and a tk2dTextMesh, cloned under the holder for each lobby.
	public GameObject lobbyItemTemplate;
	public Transform lobbyItemHolder;
	public float lobbyItemSpacing = 60f;
	public Color selectedColor = Color.yellow;
	public Color unselectedColor = Color.white;

	public tk2dTextMesh lobbyNameTextMesh;
	public tk2dUITextInput lobbyNameInput;
	public tk2dUIItem renameButton;
	public tk2dUIItem joinButton;
	public tk2dUIItem closeButton;

	public Action<string> OnLobbyNameChanged;

	private List<Lobby> lobbyItems = new List<Lobby>();
	private List<GameObject> rows = new List<GameObject>();
	private Lobby selected;
	private string lobbyName = string.Empty;
	private LobbyController lobbyController;

	public List<Lobby> LobbyItems
	{
		get
		{
			return lobbyItems;
		}

		set
		{
			lobbyItems = value ?? new List<Lobby>();
			ShowLobbyItems();
		}
	}

	public string LobbyName
	{
		get
		{
			return lobbyName;
		}

		set
		{
			lobbyName = value;
			lobbyNameTextMesh.text = value;
			lobbyNameTextMesh.Commit();
			lobbyNameInput.Text = value;
		}
	}

	private void OnEnable()
	{
		lobbyController = Singleton<GameHandler>.Instance.LobbyController;
		lobbyController.OnConnectedToLobby += OnConnectedToLobby;
		renameButton.OnClick += OnRenameClick;
		joinButton.OnClick += OnJoinClick;
		closeButton.OnClick += OnCloseClick;
	}

	private void OnDisable()
	{
		lobbyController.OnConnectedToLobby -= OnConnectedToLobby;
		renameButton.OnClick -= OnRenameClick;
		joinButton.OnClick -= OnJoinClick;
		closeButton.OnClick -= OnCloseClick;
	}

	private void ShowLobbyItems()
	{
		foreach (GameObject row in rows)
		{
			Destroy(row);
		}
		rows.Clear();

		Lobby stillListed = null;
		for (int i = 0; i < lobbyItems.Count; i++)
		{
			GameObject row = (GameObject)Instantiate(lobbyItemTemplate, lobbyItemHolder);
			row.name = "LobbyItem" + i;
			row.transform.localPosition = new Vector3(0f, -i * lobbyItemSpacing, 0f);
			row.SetActive(true);
			tk2dTextMesh textMesh = row.GetComponentInChildren<tk2dTextMesh>();
			textMesh.text = Describe(lobbyItems[i]);
			textMesh.Commit();
			row.GetComponent<tk2dUIItem>().OnClickUIItem += OnLobbyItemClicked;
			rows.Add(row);

			if (selected != null && lobbyItems[i].hostData.guid == selected.hostData.guid)
			{
				stillListed = lobbyItems[i];
			}
		}
		selected = stillListed ?? lobbyItems.Find(IsOpen);
		ShowSelection();
	}

	private void ShowSelection()
	{
		for (int i = 0; i < rows.Count; i++)
		{
			rows[i].GetComponentInChildren<tk2dTextMesh>().color = lobbyItems[i] == selected ? selectedColor : unselectedColor;
		}
	}

	private void OnLobbyItemClicked(tk2dUIItem item)
	{
		int index = rows.IndexOf(item.gameObject);
		if (index >= 0)
		{
			selected = lobbyItems[index];
			ShowSelection();
		}
	}

	private void OnJoinClick()
	{
		if (selected != null && IsOpen(selected))
		{
			lobbyController.Join(selected.hostData);
		}
	}

	private void OnRenameClick()
	{
		string newName = lobbyNameInput.Text.Trim();
		if (newName.Length == 0 || newName == lobbyName)
		{
			return;
		}
		LobbyName = newName;
		if (OnLobbyNameChanged != null)
		{
			OnLobbyNameChanged(newName);
		}
	}

	private void OnCloseClick()
	{
		Destroy(gameObject);
	}

	private void OnConnectedToLobby()
	{
		Destroy(gameObject);
	}

	private static bool IsOpen(Lobby lobby)
	{
		return lobby.hostData.connectedPlayers < lobby.hostData.playerLimit;
	}

	// "Brave Mammoth  1/4" and the host's stage below: the stage data is "<stage name>$<is tutorial>",
	// "*Campfire*" while the host is at the campfire.
	private static string Describe(Lobby lobby)
	{
		HostData host = lobby.hostData;
		string stage = host.comment ?? string.Empty;
		int split = stage.IndexOf('$');
		if (split >= 0)
		{
			stage = stage.Substring(0, split);
		}
		stage = stage.Trim('*');
		return host.gameName + "  " + host.connectedPlayers + "/" + host.playerLimit + (stage.Length > 0 ? "\n" + stage : string.Empty);
	}
}
