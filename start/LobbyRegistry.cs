using UnityEngine;

/// <summary>
/// The Lobby area's scenes and prefabs.
/// </summary>
public static class LobbyRegistry
{
	public static void Register()
	{
	}

	/// <summary>
	/// The lobby's objects on the stage map: campfire, lobby handler, lobby button.
	/// </summary>
	public static void AddToLevelMap(GameObject parent)
	{
	}
}
