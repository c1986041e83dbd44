/*
 * Builds the cavemen page in two columns, with each part set in place by
 * EncyclopediaRegistry.At(name, parent, x, y). The right column at x 150 stacks, from the top
 * down, the selection (name and preview), description, attack type, stats with their level tabs,
 * and tips. The icons sit in the left column at x -400. The page controller is given the
 * GameObject of each part, while the selection controller holds the name and preview it fills for
 * the chosen caveman.
 */
using UnityEngine;

/// <summary>
/// EncyclopediaCavemen: the cavemen page: the icons of the unlocked cavemen, and the chosen one's
/// name, preview, description, attack type, stats by level and tips. The icons come last, as their
/// Awake shows the first caveman on the other parts.
/// </summary>
public static class EncyclopediaCavemenPrefab
{
	public static GameObject Build()
	{
		EncyclopediaCavemenTabController page = global::Build.Object<EncyclopediaCavemenTabController>("EncyclopediaCavemen");
		GameObject root = page.gameObject;

		CavemanSelectionController selection = EncyclopediaRegistry.At<CavemanSelectionController>("CavemanSelection", root, 150, 200);
		selection.cavemanName = EncyclopediaRegistry.At<tk2dTextMesh>("CavemanName", selection.gameObject, 0, 100);
		selection.cavemanPreview = EncyclopediaRegistry.At<EncyclopediaCavePreviewController>("CavemanPreview", selection.gameObject, 0, 0);
		// In the preview, the cave sits 40 left of centre and the caveman 40 right.
		selection.cavemanPreview.cavePreview = EncyclopediaRegistry.Sprite("CavePreview", selection.cavemanPreview.gameObject, -40, 0);
		selection.cavemanPreview.cavemanPreview = EncyclopediaRegistry.Sprite("CavemanPreviewSprite", selection.cavemanPreview.gameObject, 40, 0);
		UnitsAssetData assets = selection.cavemanPreview.gameObject.AddComponent<UnitsAssetData>();
		assets.cavemanAssetsData = new UnitsAssetData.CavemanAssetData[EncyclopediaRegistry.Cavemen.Length];
		// Builds one entry for each name in EncyclopediaRegistry.Cavemen, in the same order. For
		// example, a name "grunt" gives the key "gruntWarrior", the caveman sprite "preview_grunt"
		// and the cave sprite "preview_grunt_cave".
		for (int i = 0; i < assets.cavemanAssetsData.Length; i++)
		{
			string caveman = EncyclopediaRegistry.Cavemen[i];
			assets.cavemanAssetsData[i] = new UnitsAssetData.CavemanAssetData { key = caveman + "Warrior", cavemanSprite = "preview_" + caveman, caveSprite = "preview_" + caveman + "_cave" };
		}
		// An empty array rather than none: this preview is given no monster assets.
		assets.monsterAssetsData = new UnitsAssetData.MonsterAssetData[0];
		selection.cavemanPreview.unitsAssetData = assets;

		page.cavemanDescription = EncyclopediaRegistry.At<tk2dTextMesh>("CavemanDescription", root, 150, 60).gameObject;
		page.cavemanAttackType = EncyclopediaRegistry.At<tk2dTextMesh>("CavemanAttackType", root, 150, 20).gameObject;

		CavemanStatsController stats = EncyclopediaRegistry.At<CavemanStatsController>("CavemanStats", root, 150, -40);
		// There are four stat rows, each 30 below the one before, from 0 to -90 under the stats
		// object.
		stats.HPStatGO = EncyclopediaRegistry.Stat("HP", stats.gameObject, 0);
		stats.AtkStatGO = EncyclopediaRegistry.Stat("Attack", stats.gameObject, -30);
		stats.SpdStatGO = EncyclopediaRegistry.Stat("Speed", stats.gameObject, -60);
		stats.RangeStatGO = EncyclopediaRegistry.Stat("Range", stats.gameObject, -90);
		// The group wakes before the tabs controller listens to it, so the tabs report only levels.
		tk2dUIToggleButtonGroup group = EncyclopediaRegistry.At<tk2dUIToggleButtonGroup>("LevelTabs", stats.gameObject, 200, 40);
		EncyclopediaCavemanUpgradeTabsController levels = group.gameObject.AddComponent<EncyclopediaCavemanUpgradeTabsController>();
		levels.toggleGroup = group;
		levels.upgradeTabPrefab = global::Build.Asset<GameObject>("EncyclopediaUpgradeTab");
		// The stats controller holds the level tabs' object, which is a child of the stats, set
		// 200 right and 40 up.
		stats.UpgradeTabGO = levels.gameObject;
		page.cavemanStatistics = stats.gameObject;

		EncyclopediaCavemanTipsController tips = EncyclopediaRegistry.At<EncyclopediaCavemanTipsController>("CavemanTips", root, 150, -220);
		tips.cavemanSprite = EncyclopediaRegistry.Sprite("TipCaveman", tips.gameObject, -60, 0);
		// The tip's caveman, cave and monster sprites stand in a row at x -60, 0 and 60, the same
		// layout as the monsters page's tip.
		tips.caveSprite = EncyclopediaRegistry.Sprite("TipCave", tips.gameObject, 0, 0);
		tips.monsterSprite = EncyclopediaRegistry.Sprite("TipMonster", tips.gameObject, 60, 0);
		// Filled by EncyclopediaRegistry.Tips under the tips object, the same helper the monsters
		// page uses for its tip.
		tips.assetCollections = EncyclopediaRegistry.Tips(tips.gameObject);
		page.cavemanTips = tips.gameObject;

		CavemanIconsController icons = EncyclopediaRegistry.At<CavemanIconsController>("CavemanIcons", root, -400, 200);
		icons.buttonPrefab = global::Build.Asset<GameObject>("EncyclopediaIcon");
		icons.iconHighlight = global::Build.Sprite("IconHighlight", icons.gameObject, "icon_highlight").gameObject;
		page.cavemanIcons = icons.gameObject;
		page.cavemanSelection = selection.gameObject;
		return root;
	}
}
