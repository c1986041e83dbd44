using System.Linq;
using UnityEngine;

/// <summary>
/// BuildCaveUI (CaveSlotController.buildCaveUIPrefab): the ring of build buttons over a slot, one
/// for each cave the stage unlocks, opened and closed with a tween. Drawn in the world, a little in
/// front of the slot.
/// </summary>
public static class BuildCaveUIPrefab
{
	public static GameObject Build()
	{
		BuildCaveUIController menu = global::Build.Object<BuildCaveUIController>("BuildCaveUI");
		menu.radius = 70;
		menu.buildCaveUICircle = global::Build.Sprite("BuildCaveCircle", menu.gameObject, "build_cave_circle").gameObject;
		menu.buildCaveUICircle.AddComponent<TweenController>();
		menu.buildCaveButtonPrefabs = CavesRegistry.Caves.Select(cave => new BuildCaveButtonPrefab
		{
			caveKey = cave.cave,
			prefab = global::Build.Asset<GameObject>(CavesRegistry.ButtonPrefab(cave.cave)),
		}).ToArray();
		menu.transform.position = new Vector3(0, 0, -5);
		return menu.gameObject;
	}
}
