using UnityEngine;

/// <summary>
/// LevelMap: the stage map.
/// </summary>
public static class LevelMapScene
{
	public static void Build()
	{
		global::Build.Cameras();
	}
}
