/*
 * Builds the encyclopedia popup: a close button at the top right, a row of three tab toggles, and
 * a list that pairs each tab's identifier with the prefab of its page. The identifier strings link
 * the tabs to the pages. Each tab carries one of the same three strings the page list uses.
 */
using UnityEngine;

/// <summary>
/// Encyclopedia: the popup with the cavemen, monsters and god abilities tabs
/// (InfoButtonController's encyclopediaPrefab); each tab's page is a prefab of its own.
/// </summary>
public static class EncyclopediaPrefab
{
	public static GameObject Build()
	{
		EncyclopediaController encyclopedia = LevelMapRegistry.Popup<EncyclopediaController>("Encyclopedia");
		GameObject root = encyclopedia.gameObject;
		encyclopedia.buttonClose = LevelMapRegistry.LabelButton("EncyclopediaClose", root, new Vector3(460, 330, 0), "X").gameObject;

		EncyclopediaTabsController tabs = EncyclopediaRegistry.At<EncyclopediaTabsController>("Tabs", root, -300, 330);
		tk2dUIToggleButtonGroup group = tabs.gameObject.AddComponent<tk2dUIToggleButtonGroup>();
		// All three toggles join a single group. They sit at x 0, 150 and 300 inside Tabs, which
		// is itself at x -300, so on the popup they fall at -300, -150 and 0.
		group.AddNewToggleButtons(new[] { Tab("CavemenTab", tabs.gameObject, 0, "cavemen"), Tab("MonstersTab", tabs.gameObject, 150, "monsters"), Tab("GodAbilitiesTab", tabs.gameObject, 300, "godAbilities") });
		encyclopedia.tabs = tabs.gameObject;

		// Each identifier matches a tab's identifier, and its page is loaded by the asset name of
		// that page's prefab.
		encyclopedia.Encyclopedias = new[]
		{
			new Encyclopedia { identifier = "cavemen", encyclopediaPrefab = global::Build.Asset<GameObject>("EncyclopediaCavemen") },
			new Encyclopedia { identifier = "monsters", encyclopediaPrefab = global::Build.Asset<GameObject>("EncyclopediaMonsters") },
			new Encyclopedia { identifier = "godAbilities", encyclopediaPrefab = global::Build.Asset<GameObject>("EncyclopediaGodAbilities") },
		};
		return root;
	}

	private static tk2dUIToggleButton Tab(string name, GameObject parent, float x, string identifier)
	{
		// The sprite name comes from the identifier. For example, "monsters" gives "tab_monsters".
		// The toggle then gets a LevelBuilderTabToggleButtonController that holds the identifier.
		tk2dUIToggleButton tab = LevelMapRegistry.Toggle(name, parent, new Vector3(x, 0, 0), "tab_" + identifier);
		tab.gameObject.AddComponent<LevelBuilderTabToggleButtonController>().Identifier = identifier;
		return tab;
	}
}
