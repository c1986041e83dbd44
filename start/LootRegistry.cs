using UnityEngine;

/// <summary>
/// The Loot area's prefabs, and its objects in the level scene.
/// </summary>
public static class LootRegistry
{
	public static void Register()
	{
	}

	/// <summary>
	/// Called by the level scene's builder once GameController's object is built.
	/// </summary>
	public static void AddToGameScene(GameObject gameController)
	{
	}
}
