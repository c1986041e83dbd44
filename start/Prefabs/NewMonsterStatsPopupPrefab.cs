/*
 * Builds the new monster popup through LevelMapRegistry.Popup and gives it the monster assets,
 * extended with one caveman entry per cave in Caves. It then adds the name and type texts, an
 * icon, a stat box with three texts and a tip with three sprites and a text, and finally a Close
 * button. The tip gets the popup's asset data, so it sees the same cave entries.
 */
using UnityEngine;

/// <summary>
/// NewMonsterStatsPopup: a new monster's name, kind, attack, health and speed, and the cave its
/// kind is weak against (NewMonsterManager's newMonsterStatsPopUpPrefab).
/// </summary>
public static class NewMonsterStatsPopupPrefab
{
	/// <summary>
	/// Each name expands to an entry whose key is name + "Cave" and whose sprites are "preview_" +
	/// name and "preview_" + name + "_cave". For example, "fire" gives key "fireCave" with
	/// "preview_fire" and "preview_fire_cave".
	/// </summary>
	private static readonly string[] Caves = { "artillery", "fire", "grunt", "mudthrower", "slinger", "tank" };

	public static GameObject Build()
	{
		NewMonsterStatsPopUp popup = LevelMapRegistry.Popup<NewMonsterStatsPopUp>("NewMonsterStatsPopup");
		GameObject root = popup.gameObject;
		popup.unitsAssetData = GameSceneRegistry.MonsterAssets(root);
		// This replaces the cave list that MonsterAssets returned with one entry for each of the
		// six names, in Caves order.
		popup.unitsAssetData.cavemanAssetsData = System.Array.ConvertAll(Caves, cave => new UnitsAssetData.CavemanAssetData
		{
			key = cave + "Cave", cavemanSprite = "preview_" + cave, caveSprite = "preview_" + cave + "_cave"
		});

		popup.nameHolder = Text("MonsterName", root, 0, 200);
		popup.typeHolder = Text("MonsterType", root, 0, 160);
		popup.iconHolder = global::Build.Sprite("MonsterIcon", root, "preview_none").gameObject;
		popup.iconHolder.transform.localPosition = new Vector3(-150, 60, 0);

		NewMonsterStatBox stats = global::Build.Object<NewMonsterStatBox>("Stats", root);
		stats.attackStatHolder = Text("Attack", stats.gameObject, 100, 90);
		stats.defenseStatHolder = Text("Health", stats.gameObject, 100, 60);
		stats.speedStatHolder = Text("Speed", stats.gameObject, 100, 30);
		popup.statBoxHolder = stats.gameObject;

		NewMonsterTip tip = global::Build.Object<NewMonsterTip>("Tip", root);
		// This must run after the cave entries are set, so the tip's data includes them.
		tip.unitsAssetData = popup.unitsAssetData;
		tip.caveSprite = global::Build.Sprite("WeakAgainstCave", tip.gameObject, "preview_none");
		tip.cavemanSprite = global::Build.Sprite("WeakAgainstCaveman", tip.gameObject, "preview_none");
		tip.monsterSprite = global::Build.Sprite("TipMonster", tip.gameObject, "preview_none");
		// Text returns the GameObject, so the text mesh component is fetched back for the tip's
		// field.
		tip.descriptionTextMesh = Text("TipText", tip.gameObject, 0, -40).GetComponent<tk2dTextMesh>();
		tip.transform.localPosition = new Vector3(0, -80, 0);
		popup.tipHolder = tip.gameObject;

		popup.closeButton = LevelMapRegistry.LabelButton("Close", root, new Vector3(220, 200, 0), "X").gameObject;
		return root;
	}

	/// <summary>
	/// Returns the GameObject rather than the mesh because most of the fields it fills here take
	/// GameObjects.
	/// </summary>
	private static GameObject Text(string name, GameObject parent, float x, float y)
	{
		tk2dTextMesh text = global::Build.Text(name, parent, "");
		text.transform.localPosition = new Vector3(x, y, 0);
		return text.gameObject;
	}
}
