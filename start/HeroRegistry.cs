using UnityEngine;

/// <summary>
/// The Hero area's prefabs, and its objects in the level scene. The main hero throws rocks; the
/// basher and the crafter fight hand to hand.
/// </summary>
public static class HeroRegistry
{
	public static void Register()
	{
		Engine.RegisterPrefab("HeroMain", () => HeroPrefab.Build("HeroMain", "hero_main", true));
		Engine.RegisterPrefab("HeroBasher", () => HeroPrefab.Build("HeroBasher", "hero_basher", false));
		Engine.RegisterPrefab("HeroCrafter", () => HeroPrefab.Build("HeroCrafter", "hero_crafter", false));
		Engine.RegisterPrefab("HeroRockProjectile", HeroRockProjectilePrefab.Build);
		Engine.RegisterPrefab("Rock", HeroRockPrefab.Build);
	}

	/// <summary>
	/// Called by the level scene's builder once GameController's object is built. The scene's
	/// HeroCavemanSpawner already lists the three heroes by key; GameController spawns the chosen
	/// one, so nothing more is added.
	/// </summary>
	public static void AddToGameScene(GameObject gameController)
	{
	}
}
