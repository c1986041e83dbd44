using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The level's item HUD (built into the scene by LootRegistry.AddToGameScene): a button that slides
/// up the panel of the items the stage unlocks, each "&lt;key&gt;Item" showing how many the player
/// owns; the items hide below the button while the panel is down. The chosen item's badge and
/// its cooldown show on the button.
/// </summary>
public static class ItemHudPrefab
{
	public static readonly string[] ItemKeys = { "moreFood", "sackOfPebbles", "fireball", "icebox", "epicMeteor", "boneBarricade" };

	private const float ItemSize = 70f;
	private const float ItemSpacing = 10f;
	private const float FirstItemY = -450f;
	private const float ShownFirstItemY = 110f;

	public static ItemHudController Build(Vector3 position)
	{
		ItemHudController hud = global::Build.Object<ItemHudController>("ItemHud");
		GameObject root = hud.gameObject;
		root.layer = LayerMask.NameToLayer("UIElements");
		root.AddComponent<AudioSource>().clip = global::Build.Asset<AudioClip>("item_hud_slide");

		hud.toggleButtonController = ToggleButton(root);
		hud.cooldownProgress = global::Build.Sprite("ItemCooldown", hud.toggleButtonController.gameObject, "overlay_cd").gameObject;
		hud.cooldownProgressAnimator = hud.cooldownProgress.AddComponent<tk2dSpriteAnimator>();
		hud.cooldownProgressAnimator.Library = CooldownClips(hud.cooldownProgress);
		hud.cooldownProgress.SetActive(false);

		GameObject panel = global::Build.Object("ItemPanel", root);
		panel.AddComponent<BoxCollider>();
		ItemMainHudSlider slider = panel.AddComponent<ItemMainHudSlider>();
		hud.mainHudController = panel.AddComponent<ItemMainHudController>();
		hud.mainHudController.slider = slider;
		hud.mainHudController.itemHudController = hud;

		ItemHudLayoutController layout = root.AddComponent<ItemHudLayoutController>();
		hud.layoutController = layout;
		layout.slider = slider;
		layout.background = global::Build.Object<tk2dClippedSprite>("ItemPanelBackground", panel);
		layout.background.SetSprite("item_panel_background");
		layout.itemSizeY = ItemSize;
		layout.itemSpacing = ItemSpacing;
		layout.firstItemPositionY = FirstItemY;
		layout.items = new List<ItemHudItemController>();
		layout.backgroundSetup = new List<ItemHudLayoutController.HudSetting>();
		float hiddenBelow = position.y + 40f;
		foreach (string key in ItemKeys)
		{
			layout.items.Add(Item(panel, key, hiddenBelow));
			// With n items shown the panel slides up far enough to bring the first item just above
			// the button.
			int shown = layout.backgroundSetup.Count + 1;
			layout.backgroundSetup.Add(new ItemHudLayoutController.HudSetting
			{
				key = shown.ToString(),
				backgroundClipY = 1f - shown / (float)ItemKeys.Length,
				backgroundLocalPosY = shown * (ItemSpacing + ItemSize) + ItemSize / 2f + ItemSpacing - (ShownFirstItemY - FirstItemY),
			});
		}
		hud.items = layout.items.ToArray();
		// Moved once its parts are in place: a child keeps its place in the world when parented.
		root.transform.localPosition = position;
		return hud;
	}

	private static ItemHudToggleButtonController ToggleButton(GameObject root)
	{
		tk2dUIItem button = global::Build.Button("ItemHudButton", root, Vector3.zero);
		ItemHudToggleButtonController toggle = button.gameObject.AddComponent<ItemHudToggleButtonController>();
		toggle.button = button;
		toggle.buttonDelay = button.gameObject.AddComponent<tk2dUIItemDelay>();
		toggle.onGameObject = global::Build.Sprite("ItemHudOpen", button.gameObject, "item_hud_open").gameObject;
		toggle.offGameObject = global::Build.Sprite("ItemHudClosed", button.gameObject, "item_hud_closed").gameObject;
		ItemSelectedUIController selected = global::Build.Object<ItemSelectedUIController>("ItemSelected", button.gameObject);
		selected.itemSprite = selected.gameObject.AddComponent<tk2dSprite>();
		selected.itemCounterText = global::Build.Text("ItemSelectedCount", selected.gameObject, "");
		toggle.itemSelectedGameObject = selected.gameObject;
		return toggle;
	}

	private static ItemHudItemController Item(GameObject panel, string key, float hiddenBelow)
	{
		GameObject go = global::Build.Object(key + "Item", panel);
		ItemHudItemController item = go.AddComponent<ItemHudItemController>();
		item.itemKey = key;
		item.spriteName = "item_" + key;
		item.icon = go.AddComponent<tk2dSprite>();
		item.text = global::Build.Text(key + "Count", go, "");
		go.AddComponent<BoxCollider>().size = new Vector3(ItemSize, ItemSize, 1);
		item.button = go.AddComponent<tk2dUIItem>();
		// Nothing in the game switches the items on, so they are built switched on.
		item.ItemEnabled = true;
		go.AddComponent<ItemMainHudObjectHider>().offsetY = hiddenBelow;
		return item;
	}

	/// <summary>
	/// OverlayCD: the cooldown's overlay, a hundred frames, one a percent.
	/// </summary>
	private static tk2dSpriteAnimation CooldownClips(GameObject go)
	{
		tk2dSpriteAnimationFrame[] frames = new tk2dSpriteAnimationFrame[100];
		for (int i = 0; i < frames.Length; i++)
		{
			frames[i] = new tk2dSpriteAnimationFrame();
		}
		tk2dSpriteAnimation library = go.AddComponent<tk2dSpriteAnimation>();
		library.clips = new[] { new tk2dSpriteAnimationClip { name = "OverlayCD", frames = frames, wrapMode = tk2dSpriteAnimationClip.WrapMode.Once } };
		return library;
	}
}
