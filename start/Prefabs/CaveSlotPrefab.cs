using UnityEngine;

/// <summary>
/// CaveSlot (CaveSlotsManager.caveSlotPrefab): an empty build slot from the map layout. Tapped, it
/// sends the hero there; with the hero by it, it opens the build menu.
/// </summary>
public static class CaveSlotPrefab
{
	public static GameObject Build()
	{
		CaveSlotController slot = global::Build.Object<CaveSlotController>("CaveSlot");
		GameObject root = slot.gameObject;
		slot.sprite = root.AddComponent<tk2dSprite>();
		slot.sprite.SetSprite(slot.normalSpriteName);
		root.AddComponent<BoxCollider>().size = new Vector3(90, 70, 1);
		slot.buildCaveUIPrefab = global::Build.Asset<GameObject>("BuildCaveUI");
		slot.heroInteractableController = root.AddComponent<HeroInteractableController>();
		slot.heroInteractableController.button = root.AddComponent<tk2dUIItem>();
		slot.heroInteractableController.radar = CavePrefab.HeroRadar(root, 60);
		return root;
	}
}
