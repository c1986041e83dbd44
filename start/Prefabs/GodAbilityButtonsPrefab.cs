using UnityEngine;

/// <summary>
/// The level's god ability buttons (built into the scene's GodAbilityManager by
/// LootRegistry.AddToGameScene): a button per ability, named after its key, showing its cooldown's
/// seconds; the manager shows those the stage allows.
/// </summary>
public static class GodAbilityButtonsPrefab
{
	public static void Build(GodAbilityManager manager)
	{
		GameObject root = manager.gameObject;
		root.layer = LayerMask.NameToLayer("UIElements");

		RockSlideAbilityController rockSlide = Button<RockSlideAbilityController>(root, "rockSlide");
		rockSlide.debrisPrefab = global::Build.Asset<GameObject>("RockSlideDebris");
		QuakeAbilityController quake = Button<QuakeAbilityController>(root, "quake");
		quake.quakePrefab = global::Build.Asset<GameObject>("Quake");

		manager.godAbilityControllers = new GodAbilityController[] { rockSlide, quake };
		GodAbilityButtonsManager buttons = root.GetComponent<GodAbilityButtonsManager>();
		buttons.buttons = new[] { rockSlide.GetComponent<GodAbilityButtonController>(), quake.GetComponent<GodAbilityButtonController>() };
		buttons.GodAbilityNotAvailablePrefab = global::Build.Asset<GameObject>("GodAbilityNotAvailable");
		// Moved once its buttons are in place: a child keeps its place in the world when parented.
		root.transform.localPosition = new Vector3(0, -320, 0);
	}

	private static T Button<T>(GameObject parent, string key) where T : GodAbilityController
	{
		tk2dUIItem item = global::Build.Button(key, parent, Vector3.zero);
		GameObject button = item.gameObject;
		button.AddComponent<tk2dSprite>().SetSprite("god_button_" + key);
		button.AddComponent<GodAbilityButtonController>().buttonId = key;
		button.AddComponent<AbilityCooldownController>().cooldownText = global::Build.Text(key + "Cooldown", button, "");
		T ability = button.AddComponent<T>();
		ability.godAbilityKey = key;
		return ability;
	}
}
