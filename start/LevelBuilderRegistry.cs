using UnityEngine;

/// <summary>
/// The LevelBuilder area's scenes and prefabs.
/// </summary>
public static class LevelBuilderRegistry
{
	public static void Register()
	{
	}
}
