/*
 * Builds the hero list popup: LevelMapRegistry.Popup makes the root, a close button goes at the
 * top right, and Item fills three slots. Each slot is a button carrying its
 * HeroSelectionItemController, with a background, an icon, three text lines built empty and its
 * own buy button.
 */
using UnityEngine;

/// <summary>
/// HeroSelection: the list of the three heroes, each with its name, icon, ability, trade-off and
/// buy button (HeroSelectionButtonController's HeroSelectionPrefab).
/// </summary>
public static class HeroSelectionPrefab
{
	public static GameObject Build()
	{
		HeroSelectionUIController list = LevelMapRegistry.Popup<HeroSelectionUIController>("HeroSelection");
		GameObject root = list.gameObject;
		list.closeButton = LevelMapRegistry.LabelButton("HeroSelectionClose", root, new Vector3(400, 250, 0), "X");
		list.Items = new HeroSelectionItemController[3];
		for (int i = 0; i < 3; i++)
		{
			// Slots are 300 apart: i = 0, 1 and 2 land at x -300, 0 and 300, named Hero1 to Hero3.
			list.Items[i] = Item("Hero" + (i + 1), root, new Vector3(-300 + 300 * i, 0, 0));
		}
		return root;
	}

	private static HeroSelectionItemController Item(string name, GameObject parent, Vector3 position)
	{
		tk2dUIItem button = global::Build.Button(name, parent, Vector3.zero);
		// A 260×400 hit area leaves a 40-unit gap between neighbouring slots.
		button.GetComponent<BoxCollider>().size = new Vector3(260, 400, 1);
		GameObject go = button.gameObject;
		HeroSelectionItemController item = go.AddComponent<HeroSelectionItemController>();
		item.button = button;
		item.heroItemBackground = global::Build.Sprite(name + "Background", go, "heroBoxNotSelected");
		item.heroIconSprite = global::Build.Sprite(name + "Icon", go, "icon_none");
		// Text rows stack from y 150 for the name down to -60 and -110, with the buy button under
		// them at -170.
		item.heroNameText = Line(name + "Name", go, 150);
		item.heroSpecialAbilityText = Line(name + "Ability", go, -60);
		item.heroTradeOffText = Line(name + "TradeOff", go, -110);

		tk2dUIItem buy = global::Build.Button("Buy" + name, go, new Vector3(0, -170, 0));
		HeroSelectionBuyButtonController buyButton = buy.gameObject.AddComponent<HeroSelectionBuyButtonController>();
		buyButton.uiItem = buy;
		buyButton.textMesh = buy.gameObject.AddComponent<tk2dTextMesh>();
		item.buyButtonController = buyButton;
		go.transform.localPosition = position;
		return item;
	}

	private static tk2dTextMesh Line(string name, GameObject parent, float y)
	{
		tk2dTextMesh text = global::Build.Text(name, parent, "");
		text.transform.localPosition = new Vector3(0, y, 0);
		return text;
	}
}
