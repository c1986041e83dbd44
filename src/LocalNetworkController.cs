using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

// Hosts and finds game lobbies on the local network. A host runs the game's server and advertises its
// lobby (game, lobby name, port, stage data, player limit, players) in a small file in a folder that
// the games of this machine share; a searching game reads that folder once a second and reports the
// lobbies of its own game through OnServerListUpdated. Every address is this machine's (127.0.0.1).
public class LocalNetworkController : MonoBehaviour
{
	// The folder of the advertisements; a test may point it at a folder of its own.
	public static string DiscoveryFolder = Path.Combine(Path.GetTempPath(), "local-lobbies");

	// A device hosts one game, but the games of one machine can't share a port: a host whose port is
	// taken takes the next free one of this many, and advertises the one it got.
	public int portRange = 16;
	public float searchInterval = 1f;

	public Action<List<HostData>> OnServerListUpdated;

	private string gameName = string.Empty;
	private string lobbyName = string.Empty;
	private string stageData = string.Empty;
	private int playerLimit;
	private int port;
	private bool broadcasting;
	private string advertisement;

	private bool searching;
	private string searchedGameName;
	private float nextSearchTime;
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
		if (advertisement != null)
		{
			TryDelete(advertisement);
			advertisement = null;
		}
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

	public void StartClient(string gameName)
	{
		searchedGameName = gameName;
		searching = true;
		nextSearchTime = 0f;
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
		lastFound = null;
		if (OnServerListUpdated != null)
		{
			OnServerListUpdated(new List<HostData>());
		}
	}

	private void Update()
	{
		if (searching && Time.realtimeSinceStartup >= nextSearchTime)
		{
			nextSearchTime = Time.realtimeSinceStartup + searchInterval;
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
	}

	// Writes this host's advertisement whole, so a reader never sees half of it.
	private void Advertise()
	{
		if (!broadcasting || !Network.isServer)
		{
			return;
		}
		string path = Path.Combine(DiscoveryFolder, Environment.ProcessId + "-" + port + ".lobby");
		if (advertisement != null && advertisement != path)
		{
			TryDelete(advertisement);
		}
		advertisement = path;
		Directory.CreateDirectory(DiscoveryFolder);
		string[] lines =
		{
			"game=" + OneLine(gameName),
			"name=" + OneLine(lobbyName),
			"port=" + port,
			"stage=" + OneLine(stageData),
			"limit=" + playerLimit,
			"players=" + (Network.connections.Length + 1),
			"pid=" + Environment.ProcessId
		};
		File.WriteAllLines(path + ".tmp", lines);
		File.Move(path + ".tmp", path, true);
	}

	// Reads the advertisements of the other running games of this game, and reports them when they
	// changed (or on the first read of a search).
	private void Search()
	{
		List<HostData> hosts = new List<HostData>();
		StringBuilder found = new StringBuilder();
		string[] files = Directory.Exists(DiscoveryFolder) ? Directory.GetFiles(DiscoveryFolder, "*.lobby") : new string[0];
		Array.Sort(files, StringComparer.Ordinal);
		foreach (string file in files)
		{
			if (file == advertisement)
			{
				continue;
			}
			Dictionary<string, string> values = ReadAdvertisement(file);
			if (values == null)
			{
				continue;
			}
			int pid, hostPort, limit, players;
			if (!int.TryParse(values["pid"], out pid) || !IsRunning(pid))
			{
				TryDelete(file);
				continue;
			}
			if (values["game"] != searchedGameName || !int.TryParse(values["port"], out hostPort))
			{
				continue;
			}
			int.TryParse(values["limit"], out limit);
			int.TryParse(values["players"], out players);

			HostData host = new HostData();
			host.gameType = values["game"];
			host.gameName = values["name"];
			host.comment = values["stage"];
			host.ip = new string[] { "127.0.0.1" };
			host.port = hostPort;
			host.playerLimit = limit;
			host.connectedPlayers = players;
			host.guid = pid + "-" + hostPort;
			hosts.Add(host);
			found.Append(string.Join("|", host.guid, host.gameName, host.comment, limit, players)).Append('\n');
		}
		if (found.ToString() != lastFound)
		{
			lastFound = found.ToString();
			if (OnServerListUpdated != null)
			{
				OnServerListUpdated(hosts);
			}
		}
	}

	// Null when the file went away or lacks a key.
	private static Dictionary<string, string> ReadAdvertisement(string file)
	{
		string[] lines;
		try
		{
			lines = File.ReadAllLines(file);
		}
		catch (IOException)
		{
			return null;
		}
		Dictionary<string, string> values = new Dictionary<string, string>();
		foreach (string line in lines)
		{
			int split = line.IndexOf('=');
			if (split > 0)
			{
				values[line.Substring(0, split)] = line.Substring(split + 1);
			}
		}
		foreach (string key in new string[] { "game", "name", "port", "stage", "limit", "players", "pid" })
		{
			if (!values.ContainsKey(key))
			{
				return null;
			}
		}
		return values;
	}

	private static bool IsRunning(int pid)
	{
		try
		{
			using (System.Diagnostics.Process process = System.Diagnostics.Process.GetProcessById(pid))
			{
				return !process.HasExited;
			}
		}
		catch (ArgumentException)
		{
			return false;
		}
		catch (InvalidOperationException)
		{
			return false;
		}
	}

	private static void TryDelete(string file)
	{
		try
		{
			File.Delete(file);
		}
		catch (IOException)
		{
		}
	}

	private static string OneLine(string text)
	{
		return (text ?? string.Empty).Replace('\r', ' ').Replace('\n', ' ');
	}
}
