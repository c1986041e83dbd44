using UnityEngine;

/// <summary>
/// The Loot area's prefabs (loot, god abilities, items, item shop), and its objects in the level
/// scene.
/// </summary>
public static class LootRegistry
{
	/// <summary>
	/// Where the flower patches lie on the maps (all 1024 x 768), in the config's order
	/// (flower_patch_1, 2, 3).
	/// </summary>
	private static readonly Vector3[] FlowerPatches = { new Vector3(250, 200, 0), new Vector3(600, 130, 0), new Vector3(820, 260, 0) };

	public static void Register()
	{
		Engine.RegisterPrefab("PebbleLoot", () => LootPrefab.Build<PebblesController>("PebbleLoot", LootType.Pebble, "pebble_loot"));
		Engine.RegisterPrefab("FlowerLoot", () => LootPrefab.Build<FlowersController>("FlowerLoot", LootType.Flower, "flower_loot"));

		Engine.RegisterPrefab("ItemAbilityHandler", ItemAbilityHandlerPrefab.Build);
		Engine.RegisterPrefab("FireballEffect", FireballEffect);
		Engine.RegisterPrefab("IceboxEffect", () => Build.Sprite("IceboxEffect", null, "icebox").gameObject.AddComponent<IceboxEffect>().gameObject);
		Engine.RegisterPrefab("PebbleEffect", PebbleEffectPrefab.Build);
		Engine.RegisterPrefab("ItemShop", ItemShopPrefab.Build);

		Engine.RegisterPrefab("TutorialGodScreen", TutorialGodScreenPrefab.Build);
		Engine.RegisterPrefab("RockSlideDebris", RockSlideDebris);
		Engine.RegisterPrefab("Quake", QuakePrefab.Build);
		Engine.RegisterPrefab("GodAbilityNotAvailable", GodAbilityNotAvailable);
	}

	/// <summary>
	/// Called by the level scene's builder once GameController's object is built.
	/// </summary>
	public static void AddToGameScene(GameObject gameController)
	{
		GameController controller = gameController.GetComponent<GameController>();
		if (controller.ItemAbilityHandlerPrefab == null)
		{
			controller.ItemAbilityHandlerPrefab = Build.Asset<GameObject>("ItemAbilityHandler");
		}
		LootSpawner();
		if (controller.godAbilityManager == null)
		{
			controller.godAbilityManager = Build.Object<GodAbilityManager>("GodAbilityManager");
		}
		GodAbilityButtonsPrefab.Build(controller.godAbilityManager);
		ItemHudPrefab.Build(new Vector3(-450, -330, 0));
		ShopButton(new Vector3(450, -330, 0));
		if (controller.flowerPatchHandler == null)
		{
			controller.flowerPatchHandler = Build.Object<FlowerPatchHandler>("FlowerPatchHandler");
		}
		FlowerSprites();
	}

	/// <summary>
	/// The scene's LootSpawner and the Droppables that dropped loot lies under, where the level
	/// lacks them; collected loot flies to its counter on the HUD.
	/// </summary>
	private static void LootSpawner()
	{
		LootSpawner spawner = Object.FindObjectOfType<LootSpawner>();
		if (spawner == null)
		{
			spawner = Build.Object<LootSpawner>("LootSpawner");
		}
		if (spawner.pebbleLootPrefab == null)
		{
			spawner.pebbleLootPrefab = Build.Asset<GameObject>("PebbleLoot");
		}
		if (spawner.flowerLootPrefab == null)
		{
			spawner.flowerLootPrefab = Build.Asset<GameObject>("FlowerLoot");
		}
		spawner.flyToHuDOnCollect = true;
		if (GameObject.FindWithTag("GoDroppables") == null)
		{
			Build.Object("Droppables").tag = "GoDroppables";
		}
	}

	/// <summary>
	/// item_shop: opens the item shop; its sale sign shows while the config's showSaleSign is on.
	/// The handler sits on their parent, as it hides and shows the button (the tutorials do).
	/// </summary>
	private static void ShopButton(Vector3 position)
	{
		ItemShopHandler handler = Build.Object<ItemShopHandler>("ItemShopHandler");
		tk2dUIItem button = Build.Button("item_shop", handler.gameObject, Vector3.zero);
		Build.Sprite("ItemShopIcon", button.gameObject, "item_shop");
		handler.itemShopButton = button;
		handler.itemShopSaleButton = Build.Button("item_shop_sale", button.gameObject, new Vector3(0, 50, 0));
		Build.Sprite("SaleSign", handler.itemShopSaleButton.gameObject, "sale_sign");
		handler.itemShopPrefab = Build.Asset<GameObject>("ItemShop").GetComponent<ItemShopController>();
		handler.transform.localPosition = position;
	}

	/// <summary>
	/// FlowerSprites: the map's flower patches, named by the config's patch ids, which the hero
	/// walks into.
	/// </summary>
	private static void FlowerSprites()
	{
		GameObject holder = Build.Object("FlowerSprites");
		for (int i = 0; i < FlowerPatches.Length; i++)
		{
			GameObject patch = Build.Sprite("flower_patch_" + (i + 1), holder, "flower_patch").gameObject;
			patch.transform.position = FlowerPatches[i];
			patch.layer = LayerMask.NameToLayer("Interactable");
			BoxCollider trigger = patch.AddComponent<BoxCollider>();
			trigger.size = new Vector3(60, 40, 1);
			trigger.isTrigger = true;
		}
	}

	private static GameObject FireballEffect()
	{
		GameObject effect = Build.Sprite("FireballEffect", null, "fireball").gameObject;
		// Map objects (trees, tar) catch fire from what carries this tag.
		effect.tag = "FireballEffect";
		effect.AddComponent<FireballEffect>();
		return effect;
	}

	private static GameObject RockSlideDebris()
	{
		GameObject debris = Build.Sprite("RockSlideDebris", null, "rock_debris").gameObject;
		BoxCollider trigger = debris.AddComponent<BoxCollider>();
		trigger.size = new Vector3(80, 50, 1);
		trigger.isTrigger = true;
		return debris;
	}

	private static GameObject GodAbilityNotAvailable()
	{
		GameObject popup = Build.Sprite("GodAbilityNotAvailable", null, "tooltip_background").gameObject;
		popup.layer = LayerMask.NameToLayer("UIElements");
		Build.Text("NotAvailableText", popup, "God abilities can be used once the first wave comes.");
		popup.transform.position = new Vector3(0, -240, 0);
		return popup;
	}
}
