using UnityEngine;

/// <summary>
/// The GameScene area's scenes and prefabs.
/// </summary>
public static class GameSceneRegistry
{
	public static void Register()
	{
	}
}
