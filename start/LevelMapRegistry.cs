using UnityEngine;

/// <summary>
/// The LevelMap area's scenes and prefabs.
/// </summary>
public static class LevelMapRegistry
{
	public static void Register()
	{
		Engine.RegisterScene("LevelMap", LevelMapScene.Build);
	}
}
