using UnityEngine;

/// <summary>
/// The Encyclopedia area's scenes and prefabs.
/// </summary>
public static class EncyclopediaRegistry
{
	public static void Register()
	{
	}

	/// <summary>
	/// The button that opens the encyclopedia, added to the stage map.
	/// </summary>
	public static void AddInfoButton(GameObject parent)
	{
	}
}
