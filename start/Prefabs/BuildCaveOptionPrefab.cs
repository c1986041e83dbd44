/*
 * Builds one cave's build-menu button. A BuildCaveButtonController root, named by
 * CavesRegistry.ButtonPrefab, gets a collider and tk2dUIItem for taps, pairs of available and
 * not-available sprite keys, and child sprites that start with the available keys.
 */
using UnityEngine;

/// <summary>
/// GruntCaveButton, ... (BuildCaveUIController.buildCaveButtonPrefabs): one cave's button in the
/// build menu, its icon and price, grayed while the player can't pay.
/// </summary>
public static class BuildCaveOptionPrefab
{
	public static GameObject Build(string caveKey)
	{
		// Inside a method named Build, a bare Build would mean this method, so global:: is needed
		// to reach the Build helper class.
		BuildCaveButtonController option = global::Build.Object<BuildCaveButtonController>(CavesRegistry.ButtonPrefab(caveKey));
		GameObject root = option.gameObject;
		option.caveKey = caveKey;
		root.AddComponent<TweenController>();
		// Player.Tap reports a disabled collider as not tappable instead of tapping the item.
		root.AddComponent<BoxCollider>().size = new Vector3(60, 60, 1);
		option.button = root.AddComponent<tk2dUIItem>();

		option.buttonBackgroundAvailableKey = "build_button";
		option.buttonBackgroundNotAvailableKey = "build_button_disabled";
		// For a cave key k, the icon keys are k_icon and k_icon_disabled.
		option.caveIconAvailableKey = caveKey + "_icon";
		option.caveIconNotAvailableKey = caveKey + "_icon_disabled";
		option.priceBackgroundAvailableKey = "price_background";
		option.priceBackgroundNotAvailableKey = "price_background_disabled";
		option.priceIconPebbleAvailableKey = "price_pebble";
		option.priceIconPebbleNotAvailableKey = "price_pebble_disabled";
		option.priceIconFlowerAvailableKey = "price_flower";
		option.priceIconFlowerNotAvailableKey = "price_flower_disabled";

		option.buttonBackground = global::Build.Sprite("ButtonBackground", root, option.buttonBackgroundAvailableKey);
		option.caveIcon = global::Build.Sprite("CaveIcon", root, option.caveIconAvailableKey);
		option.priceBackground = global::Build.Sprite("PriceBackground", root, option.priceBackgroundAvailableKey);
		option.priceBackground.transform.localPosition = new Vector3(0, -30, 0);
		// Both the icon and the text are children of the price background, so they sit at (-15,
		// -30) and (10, -30) relative to the root.
		option.priceIcon = global::Build.Sprite("PriceIcon", option.priceBackground.gameObject, option.priceIconPebbleAvailableKey);
		option.priceIcon.transform.localPosition = new Vector3(-15, 0, 0);
		option.priceText = global::Build.Text("PriceText", option.priceBackground.gameObject, "");
		option.priceText.transform.localPosition = new Vector3(10, 0, 0);
		return root;
	}
}
