/*
 * Plain data records for a lobby player and for a lobby's connection type and host.
 */
using UnityEngine;

public class PlayerInfo {
	public string username;
	public NetworkPlayer networkPlayer;
	public CampFireCavemanType camperType;
}

public class Lobby
{
	public LobbyType connectionType;
	public HostData hostData;
}
