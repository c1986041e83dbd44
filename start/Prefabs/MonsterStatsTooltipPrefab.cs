/*
 * Builds the monster tooltip on the UIElements layer. Its controller gets GameSceneRegistry's
 * monster assets, a background, an icon that starts on "preview_none", and four stat labels made
 * by Label in a column.
 */
using UnityEngine;

/// <summary>
/// MonsterStatsTooltip: a touched monster's health, attack, speed and armour
/// (MonsterTooltipSpawner's monsterTooltipPrefab).
/// </summary>
public static class MonsterStatsTooltipPrefab
{
	public static GameObject Build()
	{
		MonsterStatsTooltipController tooltip = global::Build.Object<MonsterStatsTooltipController>("MonsterStatsTooltip");
		GameObject root = tooltip.gameObject;
		root.layer = LayerMask.NameToLayer("UIElements");
		tooltip.unitsAssetData = GameSceneRegistry.MonsterAssets(root);
		global::Build.Sprite("Background", root, "tooltip_background");
		tooltip.icon = global::Build.Sprite("Icon", root, "preview_none");
		tooltip.healthLabel = Label("Health", root, 0);
		tooltip.attackLabel = Label("Attack", root, -25);
		tooltip.speedLabel = Label("Speed", root, -50);
		tooltip.armorLabel = Label("Armor", root, -75);
		// The tooltip starts 300 units above its parent's origin.
		root.transform.localPosition = new Vector3(0, 300, 0);
		return root;
	}

	/// <summary>
	/// Every label sits at x 60, and its y comes from the caller: 0, -25, -50 and -75 give a column
	/// with rows 25 units apart.
	/// </summary>
	private static tk2dTextMesh Label(string name, GameObject parent, float y)
	{
		tk2dTextMesh label = global::Build.Text(name, parent, "");
		label.transform.localPosition = new Vector3(60, y, 0);
		return label;
	}
}
