/*
 * Builds the cheats HUD on the UIElements layer as one column of five buttons at x 0, spaced 70
 * apart from y 200 down to y -80. Each button comes from the Button helper with its text label,
 * and then gets its cheat controller. The icebox and infinite-items cheats are also given the
 * parts they work on. The level builder's button comes from LevelBuilderRegistry.
 */
using UnityEngine;

/// <summary>
/// CheatsHud: a column of cheat buttons: unlock all caves, max-level the built caves, spawn an
/// icebox, infinite items, and the level builder.
/// </summary>
public static class CheatsHudPrefab
{
	public static GameObject Build()
	{
		GameObject hud = global::Build.Object("CheatsHud");
		hud.layer = LayerMask.NameToLayer("UIElements");
		Button("UnlockAllCaves", hud, 200, "Unlock caves").gameObject.AddComponent<CheatUnlockAllCavesController>();
		Button("MaxLevelCaves", hud, 130, "Max caves").gameObject.AddComponent<CheatUpgradeAllCaves>();

		tk2dUIItem icebox = Button("SpawnIcebox", hud, 60, "Icebox");
		CheatItemIceboxAbilityController iceboxCheat = icebox.gameObject.AddComponent<CheatItemIceboxAbilityController>();
		iceboxCheat.item = icebox;
		iceboxCheat.iceboxItemPrefab = global::Build.Asset<GameObject>("IceboxEffect");
		// The "waiting" label is a child of the icebox button, set 80 to its right, and its
		// Renderer is handed to the cheat.
		tk2dTextMesh pending = global::Build.Text("IceboxPending", icebox.gameObject, "waiting");
		pending.transform.localPosition = new Vector3(80, 0, 0);
		iceboxCheat.textRenderer = pending.GetComponent<Renderer>();

		tk2dUIItem items = Button("InfiniteItems", hud, -10, "Items: OFF");
		CheatItemInfiniteItemController itemsCheat = items.gameObject.AddComponent<CheatItemInfiniteItemController>();
		itemsCheat.button = items;
		// This is the label that Button added to this same object, the one that starts as "Items:
		// OFF", so the cheat writes to the button's own text.
		itemsCheat.textMesh = items.GetComponent<tk2dTextMesh>();

		LevelBuilderRegistry.AddCheatButton(hud, new Vector3(0, -80, 0));
		return hud;
	}

	private static tk2dUIItem Button(string name, GameObject hud, float y, string label)
	{
		// Every button sits at x 0, so only y sets its place in the column. The label goes on the
		// button's own object, which lets callers find it with GetComponent.
		tk2dUIItem button = global::Build.Button(name, hud, new Vector3(0, y, 0));
		button.gameObject.AddComponent<tk2dTextMesh>().text = label;
		return button;
	}
}
