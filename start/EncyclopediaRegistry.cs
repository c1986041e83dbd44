using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The Encyclopedia area's prefabs: the popup, its three pages, and what the pages show.
/// </summary>
public static class EncyclopediaRegistry
{
	// The config's cavemen (cave "<name>Cave", warrior "<name>Warrior"), monster icon keys and god abilities.
	public static readonly string[] Cavemen = { "artillery", "fire", "grunt", "modern", "mudthrower", "slinger", "spear", "tank" };
	public static readonly string[] Monsters = { "capybara", "moose", "squirrel", "dodo", "icthyronis", "jeholornis", "pterodactyl", "mammoth", "shrew", "tiger", "armadillo" };
	public static readonly string[] GodAbilities = { "rockSlide", "quake" };

	public static void Register()
	{
		Engine.RegisterPrefab("Encyclopedia", EncyclopediaPrefab.Build);
		Engine.RegisterPrefab("EncyclopediaCavemen", EncyclopediaCavemenPrefab.Build);
		Engine.RegisterPrefab("EncyclopediaMonsters", EncyclopediaMonstersPrefab.Build);
		Engine.RegisterPrefab("EncyclopediaGodAbilities", EncyclopediaGodAbilitiesPrefab.Build);
		Engine.RegisterPrefab("EncyclopediaIcon", Icon);
		Engine.RegisterPrefab("EncyclopediaUpgradeTab", UpgradeTab);
		foreach (string monster in Monsters)
		{
			string key = monster;
			Engine.RegisterPrefab("MonsterPortrait_" + key, () => Portrait(key));
		}
		foreach (string ability in GodAbilities)
		{
			string id = ability;
			Engine.RegisterPrefab("GodAbilityPreview_" + id, () => Build.Sprite("GodAbilityPreview", null, "preview_" + id).gameObject);
		}
	}

	/// <summary>
	/// The button that opens the encyclopedia, added to the stage map.
	/// </summary>
	public static void AddInfoButton(GameObject parent)
	{
		tk2dUIItem button = LevelMapRegistry.LabelButton("InfoButton", parent, new Vector3(-440, 320, 0), "Info");
		button.gameObject.tag = "InfoButton";
		button.gameObject.AddComponent<InfoButtonController>().encyclopediaPrefab = Build.Asset<GameObject>("Encyclopedia");
	}

	/// <summary>
	/// A page's icon button: a collider, a tk2dUIItem and the icon sprite as a child.
	/// </summary>
	private static GameObject Icon()
	{
		tk2dUIItem button = Build.Button("Icon", null, Vector3.zero);
		button.GetComponent<BoxCollider>().size = new Vector3(70, 70, 1);
		Build.Sprite("IconSprite", button.gameObject, "icon_none");
		return button.gameObject;
	}

	/// <summary>
	/// One "Lv n" tab of a caveman's stats.
	/// </summary>
	private static GameObject UpgradeTab()
	{
		tk2dUIItem button = Build.Button("UpgradeTab", null, Vector3.zero);
		button.GetComponent<BoxCollider>().size = new Vector3(60, 40, 1);
		LevelMapRegistry.AddToggle(button, "tab");
		button.gameObject.AddComponent<CavemanUpgradeTabController>().tabLabel = Build.Text("TabLabel", button.gameObject, "").gameObject;
		return button.gameObject;
	}

	private static GameObject Portrait(string key)
	{
		tk2dSprite portrait = Build.Sprite("MonsterPortrait", null, "portrait_" + key);
		portrait.gameObject.AddComponent<EncyclopediaPortraitData>().key = key;
		return portrait.gameObject;
	}

	/// <summary>
	/// The tip pictures of each caveman (by warrior and by cave key) and monster.
	/// </summary>
	public static NewMonsterTipAssetCollections Tips(GameObject go)
	{
		NewMonsterTipAssetCollections tips = go.AddComponent<NewMonsterTipAssetCollections>();
		tips.cavemenCollectionPairs = new List<CavemanSpriteNameCollectionPair>();
		foreach (string caveman in Cavemen)
		{
			foreach (string key in new[] { caveman + "Warrior", caveman + "Cave" })
			{
				tips.cavemenCollectionPairs.Add(new CavemanSpriteNameCollectionPair { key = key, cavemanSpriteName = "tip_" + caveman, caveSpriteName = "tip_" + caveman + "_cave" });
			}
		}
		tips.monstersCollectionPairs = new List<MonsterSpriteNameCollectionPair>();
		foreach (string monster in Monsters)
		{
			tips.monstersCollectionPairs.Add(new MonsterSpriteNameCollectionPair { key = monster, monsterName = monster, spriteName = "tip_" + monster });
		}
		return tips;
	}

	/// <summary>
	/// A labelled stat row: its EncyclopediaStatsController writes the value label.
	/// </summary>
	public static GameObject Stat(string name, GameObject parent, float y)
	{
		GameObject row = Build.Text(name, parent, name).gameObject;
		row.transform.localPosition = new Vector3(0, y, 0);
		tk2dTextMesh value = Build.Text(name + "Value", row, "");
		value.transform.localPosition = new Vector3(120, 0, 0);
		row.AddComponent<EncyclopediaStatsController>().statLabel = value.gameObject;
		return row;
	}

	/// <summary>
	/// A page's picture at a place inside the page, blank until the page sets it.
	/// </summary>
	public static tk2dSprite Sprite(string name, GameObject parent, float x, float y)
	{
		tk2dSprite sprite = Build.Sprite(name, parent, "none");
		sprite.transform.localPosition = new Vector3(x, y, 0);
		return sprite;
	}

	/// <summary>
	/// A page's object at a place inside the page.
	/// </summary>
	public static T At<T>(string name, GameObject parent, float x, float y) where T : Component
	{
		T component = Build.Object<T>(name, parent);
		component.transform.localPosition = new Vector3(x, y, 0);
		return component;
	}
}
