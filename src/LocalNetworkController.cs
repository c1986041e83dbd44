using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using UnityEngine;

// Hosts and finds game lobbies on the local network. A host runs the game's server and, while it
// broadcasts, announces its lobby (game, lobby name, port, stage data, player limit, players) by UDP
// broadcast once a second; a searching game listens on the broadcast port and reports through
// OnServerListUpdated the lobbies of its own game, each at the address its announcement came from.
// A lobby not heard for lobbyTimeout seconds drops out of the list.
public class LocalNetworkController : MonoBehaviour
{
	// Where the announcements go: the local network's broadcast address. The start may point it at
	// this machine (127.255.255.255), where every game bound to the port hears them.
	public static string BroadcastAddress = IPAddress.Broadcast.ToString();

	// A device hosts one game, but the games of one machine can't share a port: a host whose port is
	// taken takes the next free one of this many, and announces the one it got.
	public int portRange = 16;
	public int broadcastPort = 47777;
	public float broadcastInterval = 1f;
	public float lobbyTimeout = 3f;

	public Action<List<HostData>> OnServerListUpdated;

	// Tells this game's announcements from the others'; the lobby's guid.
	private string id;
	private string gameName = string.Empty;
	private string lobbyName = string.Empty;
	private string stageData = string.Empty;
	private int playerLimit;
	private int port;
	private bool broadcasting;
	private float nextBroadcastTime;
	private UdpClient sender;

	private bool searching;
	private string searchedGameName;
	private UdpClient listener;
	private List<HostData> hosts = new List<HostData>();
	private Dictionary<string, float> heard = new Dictionary<string, float>();
	private string lastFound;

	public NetworkConnectionError StartServer(string gameName, string lobbyName, int playerLimit, int port)
	{
		NetworkConnectionError error = NetworkConnectionError.CreateSocketOrThreadFailure;
		for (int i = 0; i < portRange && error == NetworkConnectionError.CreateSocketOrThreadFailure; i++)
		{
			this.port = port + i;
			error = Network.InitializeServer(playerLimit - 1, this.port, false);
		}
		if (error == NetworkConnectionError.NoError)
		{
			id = Guid.NewGuid().ToString("N");
			this.gameName = gameName;
			this.lobbyName = lobbyName;
			this.playerLimit = playerLimit;
			StartBroadcast();
		}
		return error;
	}

	public void StopServer()
	{
		StopBroadcast();
		if (Network.isServer)
		{
			Network.Disconnect();
		}
	}

	public NetworkConnectionError ConnectToServer(HostData server)
	{
		return Network.Connect(server);
	}

	public void StartBroadcast()
	{
		broadcasting = true;
		Advertise();
	}

	public void StopBroadcast()
	{
		broadcasting = false;
	}

	public void RenameServer(string newName)
	{
		lobbyName = newName;
		Advertise();
	}

	public void UpdateStageData(string stageData)
	{
		this.stageData = stageData;
		Advertise();
	}

	// The server takes no more clients than the limit leaves beside the host.
	public void UpdatePlayerLimit(int playerLimit)
	{
		this.playerLimit = playerLimit;
		if (Network.isServer)
		{
			Network.maxConnections = Mathf.Max(0, playerLimit - 1);
		}
		Advertise();
	}

	// Listens for announcements afresh; the first look reports the list even when it is empty.
	public void StartClient(string gameName)
	{
		Close(listener);
		listener = new UdpClient();
		listener.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
		listener.Client.Bind(new IPEndPoint(IPAddress.Any, broadcastPort));
		searchedGameName = gameName;
		searching = true;
		hosts.Clear();
		heard.Clear();
		lastFound = null;
	}

	// Stops listening; no lobby is heard of any more.
	public void StopClient()
	{
		if (!searching)
		{
			return;
		}
		searching = false;
		Close(listener);
		listener = null;
		hosts.Clear();
		heard.Clear();
		lastFound = null;
		if (OnServerListUpdated != null)
		{
			OnServerListUpdated(new List<HostData>());
		}
	}

	private void Update()
	{
		if (broadcasting && Time.realtimeSinceStartup >= nextBroadcastTime)
		{
			Advertise();
		}
		if (searching)
		{
			Search();
		}
	}

	private void OnPlayerConnected(NetworkPlayer player)
	{
		Advertise();
	}

	private void OnPlayerDisconnected(NetworkPlayer player)
	{
		Advertise();
	}

	private void OnDisconnectedFromServer(NetworkDisconnection info)
	{
		if (!Network.isServer)
		{
			StopBroadcast();
		}
	}

	private void OnDestroy()
	{
		StopBroadcast();
		Close(sender);
		Close(listener);
	}

	// Announces this host's lobby now, and again a broadcast interval later.
	private void Advertise()
	{
		if (!broadcasting || !Network.isServer)
		{
			return;
		}
		nextBroadcastTime = Time.realtimeSinceStartup + broadcastInterval;
		if (sender == null)
		{
			sender = new UdpClient();
			sender.EnableBroadcast = true;
		}
		string[] lines =
		{
			"game=" + OneLine(gameName),
			"name=" + OneLine(lobbyName),
			"port=" + port,
			"stage=" + OneLine(stageData),
			"limit=" + playerLimit,
			"players=" + (Network.connections.Length + 1),
			"id=" + id
		};
		byte[] announcement = Encoding.UTF8.GetBytes(string.Join("\n", lines));
		sender.Send(announcement, announcement.Length, new IPEndPoint(IPAddress.Parse(BroadcastAddress), broadcastPort));
	}

	// Takes in the announcements that came, drops the lobbies gone quiet, and reports the lobbies of
	// this game when they changed (or on the first look of a search).
	private void Search()
	{
		while (listener.Available > 0)
		{
			IPEndPoint from = new IPEndPoint(IPAddress.Any, 0);
			HostData host = ReadAnnouncement(listener.Receive(ref from));
			if (host == null || host.guid == id || host.gameType != searchedGameName)
			{
				continue;
			}
			host.ip = new string[] { from.Address.ToString() };
			int known = hosts.FindIndex(h => h.guid == host.guid);
			if (known < 0)
			{
				hosts.Add(host);
			}
			else
			{
				hosts[known] = host;
			}
			heard[host.guid] = Time.realtimeSinceStartup;
		}
		hosts.RemoveAll(h => Time.realtimeSinceStartup - heard[h.guid] > lobbyTimeout);

		StringBuilder found = new StringBuilder();
		foreach (HostData host in hosts)
		{
			found.Append(string.Join("|", host.guid, host.ip[0], host.port, host.gameName, host.comment, host.playerLimit, host.connectedPlayers)).Append('\n');
		}
		if (found.ToString() != lastFound)
		{
			lastFound = found.ToString();
			if (OnServerListUpdated != null)
			{
				OnServerListUpdated(new List<HostData>(hosts));
			}
		}
	}

	// Null when the announcement lacks a key.
	private static HostData ReadAnnouncement(byte[] announcement)
	{
		Dictionary<string, string> values = new Dictionary<string, string>();
		foreach (string line in Encoding.UTF8.GetString(announcement).Split('\n'))
		{
			int split = line.IndexOf('=');
			if (split > 0)
			{
				values[line.Substring(0, split)] = line.Substring(split + 1);
			}
		}
		foreach (string key in new string[] { "game", "name", "port", "stage", "limit", "players", "id" })
		{
			if (!values.ContainsKey(key))
			{
				return null;
			}
		}
		HostData host = new HostData();
		host.gameType = values["game"];
		host.gameName = values["name"];
		host.comment = values["stage"];
		int.TryParse(values["port"], out host.port);
		int.TryParse(values["limit"], out host.playerLimit);
		int.TryParse(values["players"], out host.connectedPlayers);
		host.guid = values["id"];
		return host;
	}

	private static void Close(UdpClient client)
	{
		if (client != null)
		{
			client.Close();
		}
	}

	private static string OneLine(string text)
	{
		return (text ?? string.Empty).Replace('\r', ' ').Replace('\n', ' ');
	}
}
