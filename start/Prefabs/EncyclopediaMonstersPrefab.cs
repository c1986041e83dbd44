/*
 * Builds the monsters page in the encyclopedia's two-column layout. On the right, at x 150, are
 * the selection (a portrait holder, with the name 100 above it), four stat rows and a tip. On the
 * left, at x -400, are the icons. The selection is given one portrait prefab per monster key, and
 * the page controller holds each part's controller.
 */
using System.Linq;
using UnityEngine;

/// <summary>
/// EncyclopediaMonsters: the monsters page: the icons of the monsters met so far (the rest
/// locked), and the chosen one's portrait, name, stats and tip. The icons come last, as their Awake
/// shows the first monster on the other parts.
/// </summary>
public static class EncyclopediaMonstersPrefab
{
	public static GameObject Build()
	{
		EncyclopediaMonstersTabController page = global::Build.Object<EncyclopediaMonstersTabController>("EncyclopediaMonsters");
		GameObject root = page.gameObject;

		EncyclopediaMonsterSelectionController selection = EncyclopediaRegistry.At<EncyclopediaMonsterSelectionController>("MonsterSelection", root, 150, 200);
		selection.monsterPortrait = global::Build.Object("MonsterPortraitHolder", selection.gameObject);
		// The holder is pinned to the selection's origin, the point the name's y 100 is measured
		// from.
		selection.monsterPortrait.transform.localPosition = Vector3.zero;
		selection.monsterName = EncyclopediaRegistry.At<tk2dTextMesh>("MonsterName", selection.gameObject, 0, 100).gameObject;
		// One prefab per key in EncyclopediaRegistry.Monsters, in the same order. For example, a
		// key k loads "MonsterPortrait_k".
		selection.monsterPortraitPrefabs = EncyclopediaRegistry.Monsters.Select(key => global::Build.Asset<GameObject>("MonsterPortrait_" + key)).ToArray();
		page.monsterSelection = selection;

		EncyclopediaMonsterStatsController stats = EncyclopediaRegistry.At<EncyclopediaMonsterStatsController>("MonsterStats", root, 150, 20);
		// There are four stat rows 30 apart, from 0 down to -90, as on the cavemen page.
		stats.health = EncyclopediaRegistry.Stat("Health", stats.gameObject, 0);
		stats.speed = EncyclopediaRegistry.Stat("Speed", stats.gameObject, -30);
		stats.defense = EncyclopediaRegistry.Stat("Defense", stats.gameObject, -60);
		stats.attack = EncyclopediaRegistry.Stat("Attack", stats.gameObject, -90);
		page.monsterStats = stats;

		EncyclopediaMonsterTipController tip = EncyclopediaRegistry.At<EncyclopediaMonsterTipController>("MonsterTip", root, 150, -220);
		tip.cavemanSprite = EncyclopediaRegistry.Sprite("TipCaveman", tip.gameObject, -60, 0);
		tip.caveSprite = EncyclopediaRegistry.Sprite("TipCave", tip.gameObject, 0, 0);
		tip.monsterSprite = EncyclopediaRegistry.Sprite("TipMonster", tip.gameObject, 60, 0);
		// Filled by the same EncyclopediaRegistry.Tips helper as the cavemen page's tips.
		tip.assetCollections = EncyclopediaRegistry.Tips(tip.gameObject);
		page.monsterTip = tip;

		EncyclopediaMonsterIconsController icons = EncyclopediaRegistry.At<EncyclopediaMonsterIconsController>("MonsterIcons", root, -400, 200);
		icons.buttonPrefab = global::Build.Asset<GameObject>("EncyclopediaIcon");
		icons.iconHighlight = global::Build.Sprite("IconHighlight", icons.gameObject, "icon_highlight").gameObject;
		page.monsterIcons = icons;
		return root;
	}
}
