using System;
using UnityEngine;

/// <summary>
/// The Unity project's part that has no file here: each scene and prefab the code loads by name,
/// built in code with the components and inspector fields the code expects. Each area registers its
/// own in its *Registry file.
/// </summary>
public static class Registry
{
	public static void RegisterAll()
	{
		Engine.RegisterScene("Landing", LandingScene.Build);
		Engine.RegisterPrefab("splash_screen", SplashScreenPrefab.Build);
		Engine.RegisterPrefab("PersistingSound", PersistingSoundPrefab.Build);
		Engine.RegisterPrefab("GrayOverlay", GrayOverlayPrefab.Build);

		LevelMapRegistry.Register();
		EncyclopediaRegistry.Register();
		LobbyRegistry.Register();
		GameSceneRegistry.Register();
		CavesRegistry.Register();
		HeroRegistry.Register();
		LootRegistry.Register();
		MapObjectsRegistry.Register();
		TutorialRegistry.Register();
		LevelBuilderRegistry.Register();
		ServicesRegistry.Register();
		StoreRegistry.Register();
	}
}
