using System;
using UnityEngine;

/// <summary>
/// The Unity project's part that has no file here: each scene and prefab the code loads by name,
/// built in code with the components and inspector fields the code expects.
/// </summary>
public static class Registry
{
	public static void RegisterAll()
	{
		Engine.RegisterScene("Landing", LandingScene.Build);
		Engine.RegisterScene("TutorialScene", TutorialScene.Build);
		Engine.RegisterScene("LevelMap", LevelMapScene.Build);

		Engine.RegisterPrefab("splash_screen", SplashScreenPrefab.Build);
		Engine.RegisterPrefab("PersistingSound", PersistingSoundPrefab.Build);
	}
}
