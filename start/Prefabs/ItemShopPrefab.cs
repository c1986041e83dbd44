using UnityEngine;

/// <summary>
/// ItemShop (ItemShopHandler's itemShopPrefab): a button per item with its count and price, the
/// chosen item's preview with Buy, and Close; in front of the HUD, which the item tutorial brings
/// before the gray (z -6).
/// </summary>
public static class ItemShopPrefab
{
	public static GameObject Build()
	{
		ItemShopController shop = global::Build.Object<ItemShopController>("ItemShop");
		GameObject root = shop.gameObject;
		root.layer = LayerMask.NameToLayer("UIElements");
		root.transform.position = new Vector3(0, 0, -8);
		global::Build.Sprite("Background", root, "item_shop_background");

		ItemShopItemsController items = global::Build.Object<ItemShopItemsController>("Items", root);
		tk2dUIItem template = global::Build.Button("ItemTemplate", items.gameObject, Vector3.zero);
		items.itemTemplate = template.gameObject.AddComponent<ItemShopButtonController>();
		items.itemTemplate.label = global::Build.Text("Label", template.gameObject, "");
		template.gameObject.SetActive(false);
		items.transform.localPosition = new Vector3(-280, 120, 0);

		ItemShopPreviewController preview = global::Build.Object<ItemShopPreviewController>("Preview", root);
		preview.text = global::Build.Text("PreviewText", preview.gameObject, "");
		preview.buyButton = LevelMapRegistry.LabelButton("BuyButton", preview.gameObject, new Vector3(0, -100, 0), "Buy");
		preview.transform.localPosition = new Vector3(0, -80, 0);

		LevelMapRegistry.LabelButton("CloseButton", root, new Vector3(420, 300, 0), "X").gameObject.AddComponent<ItemShopCloseButtonController>();
		return root;
	}
}
