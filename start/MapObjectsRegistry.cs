using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The MapObjects area's prefabs (the looks and parts the map objects' customizations load by
/// name), and its objects in the level scene.
/// </summary>
public static class MapObjectsRegistry
{
	/// <summary>
	/// The map sprites that have a box collider in their collection: center and half size. The map
	/// objects they stand for are triggers (water, tar, trees, cacti, barricades, scorched earth,
	/// rocks) or found by a ray (path tiles under a tree, the volcano).
	/// </summary>
	public static readonly Dictionary<string, Vector3[]> SpriteColliders = new Dictionary<string, Vector3[]>
	{
		{ "water_straight", Box(0, 0, 50, 30) },
		{ "tar_pool_small", Box(0, 0, 30, 30) },
		{ "scorched_earth", Box(0, 0, 50, 30) },
		{ "cactus_a", Box(0, 0, 20, 20) },
		{ "bone_wall", Box(0, 0, 20, 30) },
		{ "tree a", Box(0, 20, 25, 40) },
		{ "tree b", Box(0, 20, 25, 40) },
		{ "volcano 1", Box(0, 30, 60, 60) },
		{ "path_tile", Box(0, 0, 50, 25) },
		{ "rock_01", Box(0, 0, 20, 15) },
	};

	public static void Register()
	{
		LayerMask.RegisterLayer(10, MapLoader.obstacleLayer);

		Engine.RegisterPrefab("HealthBar", HealthBarPrefab.Build);
		Engine.RegisterPrefab("TarBubble", TarBubblePrefab.Build);
		Engine.RegisterPrefab("WaterEffect", WaterEffectPrefab.Build);
		Engine.RegisterPrefab("RiverAnimation", RiverAnimationPrefab.Build);
		Engine.RegisterPrefab(VolcanoCustomization.VOLCANO_PREFAB, VolcanoPrefab.Build);
		Engine.RegisterPrefab("MoltenRock", MoltenRockPrefab.Build);

		Engine.RegisterPrefab(BurnableCustomization.BURNING_TREE_ANIMATION_NAME, () => BurningAnimationPrefab.Build(BurnableCustomization.BURNING_TREE_ANIMATION_NAME, BurnableCustomization.BURNING_TREE_ANIMATION_CLIP_KEY, "fire_tree"));
		Engine.RegisterPrefab(BurnableTreeCustomization.BURNING_TREE_SMALL_ANIMATION_NAME, () => BurningAnimationPrefab.Build(BurnableTreeCustomization.BURNING_TREE_SMALL_ANIMATION_NAME, BurnableTreeCustomization.BURNING_TREE_ANIMATION_CLIP_KEY, "fire_tree_small"));
		Engine.RegisterPrefab(BurnableTreeCustomization.BURNING_TREE_BIG_ANIMATION_NAME, () => BurningAnimationPrefab.Build(BurnableTreeCustomization.BURNING_TREE_BIG_ANIMATION_NAME, BurnableTreeCustomization.BURNING_TREE_ANIMATION_CLIP_KEY, "fire_tree_big"));
		Engine.RegisterPrefab(BurnableTarCustomization.BURNING_TAR_ANIMATION_NAME, () => BurningAnimationPrefab.Build(BurnableTarCustomization.BURNING_TAR_ANIMATION_NAME, BurnableTarCustomization.BURNING_TAR_ANIMATION_CLIP_KEY, "fire_tar"));
		Engine.RegisterPrefab(BurnableTarCustomization.BURNING_TAR_POOL_LARGE_ANIMATION_NAME, () => BurningAnimationPrefab.Build(BurnableTarCustomization.BURNING_TAR_POOL_LARGE_ANIMATION_NAME, BurnableTarCustomization.BURNING_TAR_ANIMATION_CLIP_KEY, "fire_tar_large"));
		Engine.RegisterPrefab(BurnableTarCustomization.BURNING_TAR_POOL_SMALL_ANIMATION_NAME, () => BurningAnimationPrefab.Build(BurnableTarCustomization.BURNING_TAR_POOL_SMALL_ANIMATION_NAME, BurnableTarCustomization.BURNING_TAR_ANIMATION_CLIP_KEY, "fire_tar_small"));
		Engine.RegisterPrefab(BurnableCavemanCustomization.BURNING_CAVEMAN_ANIMATION_NAME, () => BurningAnimationPrefab.Build(BurnableCavemanCustomization.BURNING_CAVEMAN_ANIMATION_NAME, BurnableCustomization.BURNING_CAVEMAN_ANIMATION_CLIP_KEY, "fire_unit"));

		Engine.RegisterPrefab(TreeCustomization.TREE_A_PREFAB, () => TreePrefab.Build(TreeCustomization.TREE_A_PREFAB, "tree_a_leaves", "tree_a_trunk"));
		Engine.RegisterPrefab(TreeCustomization.TREE_B_PREFAB, () => TreePrefab.Build(TreeCustomization.TREE_B_PREFAB, "tree_b_leaves_m", "tree_b_trunk", "tree_b_leaves_sl", "tree_b_leaves_sr"));
		Engine.RegisterPrefab(TreeCustomization.TREE_1_PREFAB, () => TreePrefab.Build(TreeCustomization.TREE_1_PREFAB, "tree_1_leaves_m", "tree_1_trunk", "tree_1_leaves_sl", "tree_1_leaves_sr", "bush"));
		Engine.RegisterPrefab(TreeCustomization.TREE_2_PREFAB, () => TreePrefab.Build(TreeCustomization.TREE_2_PREFAB, "tree_2_leaves", "tree_2_trunk", "bush"));
	}

	/// <summary>
	/// Called by the level scene's builder once GameController's object is built: the map's
	/// sprite collections get their colliders, and the handlers GameController makes and holds
	/// get the fields they lack.
	/// </summary>
	public static void AddToGameScene(GameObject gameController)
	{
		foreach (string collection in new[] { MapLoader.mapGrassCollectionData, MapLoader.mapDesertCollectionData, MapLoader.mapWinterCollectionData })
		{
			GameObject prefab = Build.Asset<GameObject>(collection);
			if (prefab != null)
			{
				AddColliders(prefab.GetComponent<MapCollectionDictionary>().mapData.Collection.GetComponent<tk2dSpriteCollectionData>());
			}
		}

		GameController controller = gameController.GetComponent<GameController>();
		if (controller.mapObjectsEffectsHandlerPrefab != null)
		{
			MapObjectsEffectsHandlerPrefab.Fill(controller.mapObjectsEffectsHandlerPrefab.GetComponent<MapObjectsEffectsHandler>());
		}
		// The map objects that change in a hosted game are given their network ids through it.
		if (controller.networkMapObjectsHandler != null && controller.networkMapObjectsHandler.GetComponent<NetworkView>() == null)
		{
			controller.networkMapObjectsHandler.gameObject.AddComponent<NetworkView>();
		}
		if (controller.barricadesHandler != null && controller.barricadesHandler.healthBarPrefab == null)
		{
			controller.barricadesHandler.healthBarPrefab = Build.Asset<GameObject>("HealthBar");
		}
	}

	/// <summary>
	/// Gives the collection's map object sprites their box colliders (see SpriteColliders).
	/// </summary>
	public static void AddColliders(tk2dSpriteCollectionData collection)
	{
		foreach (KeyValuePair<string, Vector3[]> sprite in SpriteColliders)
		{
			int id = collection.GetSpriteIdByName(sprite.Key);
			tk2dSpriteDefinition definition = collection.spriteDefinitions[id];
			definition.colliderType = tk2dSpriteDefinition.ColliderType.Box;
			definition.colliderVertices = sprite.Value;
		}
	}

	/// <summary>
	/// A clip of the given sprites (names in the sprite's collection, which gets them), one a
	/// frame; the frame named by eventFrame raises the clip's event.
	/// </summary>
	public static tk2dSpriteAnimationClip Clip(tk2dBaseSprite sprite, string name, tk2dSpriteAnimationClip.WrapMode wrapMode, float fps, string[] sprites, int eventFrame = -1)
	{
		tk2dSpriteAnimationFrame[] frames = new tk2dSpriteAnimationFrame[sprites.Length];
		for (int i = 0; i < sprites.Length; i++)
		{
			frames[i] = new tk2dSpriteAnimationFrame { spriteId = sprite.Collection.GetSpriteIdByName(sprites[i]), triggerEvent = i == eventFrame };
		}
		return new tk2dSpriteAnimationClip { name = name, frames = frames, fps = fps, wrapMode = wrapMode };
	}

	/// <summary>
	/// A sprite with an animator whose library (on the same object) holds the clips.
	/// </summary>
	public static tk2dSpriteAnimator Animated(tk2dBaseSprite sprite, params Func<tk2dBaseSprite, tk2dSpriteAnimationClip>[] clips)
	{
		tk2dSpriteAnimator animator = sprite.gameObject.AddComponent<tk2dSpriteAnimator>();
		animator.Library = sprite.gameObject.AddComponent<tk2dSpriteAnimation>();
		animator.Library.clips = Array.ConvertAll(clips, clip => clip(sprite));
		return animator;
	}

	/// <summary>
	/// The sprite names base_1 .. base_count.
	/// </summary>
	public static string[] Frames(string name, int count)
	{
		string[] frames = new string[count];
		for (int i = 0; i < count; i++)
		{
			frames[i] = name + "_" + (i + 1);
		}
		return frames;
	}

	private static Vector3[] Box(float x, float y, float halfWidth, float halfHeight)
	{
		return new[] { new Vector3(x, y, 0), new Vector3(halfWidth, halfHeight, 50) };
	}
}
