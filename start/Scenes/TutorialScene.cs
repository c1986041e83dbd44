using UnityEngine;

/// <summary>
/// TutorialScene: the first level with the tutorial's steps.
/// </summary>
public static class TutorialScene
{
	public static void Build()
	{
		global::Build.Cameras();
	}
}
