using UnityEngine;

/// <summary>
/// The Tutorial area's scenes and prefabs.
/// </summary>
public static class TutorialRegistry
{
	public static void Register()
	{
		Engine.RegisterScene("TutorialScene", TutorialScene.Build);
	}
}
