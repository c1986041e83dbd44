/*
 * Builds the god abilities page with the same two columns as the other encyclopedia pages. On the
 * right, at x 150, are the selection (portrait, with the name 100 above it), the description, a
 * tip and the preview holder. On the left, at x -400, are the icons. This page controller holds
 * the parts' controller components rather than their GameObjects.
 */
using System.Linq;
using UnityEngine;

/// <summary>
/// EncyclopediaGodAbilities: the god abilities page: an icon for each ability, and the chosen
/// one's portrait, name, description, tip and preview. The icons come last, as their Awake shows
/// the first ability on the other parts.
/// </summary>
public static class EncyclopediaGodAbilitiesPrefab
{
	public static GameObject Build()
	{
		EncyclopediaGodAbilitiesTabController page = global::Build.Object<EncyclopediaGodAbilitiesTabController>("EncyclopediaGodAbilities");
		GameObject root = page.gameObject;

		EncyclopediaGodAbilitiesSelectionController selection = EncyclopediaRegistry.At<EncyclopediaGodAbilitiesSelectionController>("GodAbilitySelection", root, 150, 200);
		selection.GodAbilitiesPortraitGO = EncyclopediaRegistry.Sprite("GodAbilityPortrait", selection.gameObject, 0, 0).gameObject;
		selection.GodAbilitiesNameGO = EncyclopediaRegistry.At<tk2dTextMesh>("GodAbilityName", selection.gameObject, 0, 100).gameObject;
		page.godAbilitySelection = selection;

		page.godAbilityDescription = EncyclopediaRegistry.At<tk2dTextMesh>("GodAbilityDescription", root, 150, 40);
		EncyclopediaGodAbilitiesSubDescriptionController tip = EncyclopediaRegistry.At<EncyclopediaGodAbilitiesSubDescriptionController>("GodAbilityTip", root, 150, 0);
		tip.SubDescriptionBodyGO = EncyclopediaRegistry.At<tk2dTextMesh>("GodAbilityTipText", tip.gameObject, 0, 0).gameObject;
		page.godAbilitySubDescription = tip;

		EncyclopediaGodAbilityPreview preview = EncyclopediaRegistry.At<EncyclopediaGodAbilityPreview>("GodAbilityPreviewHolder", root, 150, -150);
		// Makes one preview per id in EncyclopediaRegistry.GodAbilities, in the same order,
		// pairing the id with the asset named after it. For example, "quake" gives
		// "GodAbilityPreview_quake". ToArray loads every asset now, while the page is being built.
		preview.previews = EncyclopediaRegistry.GodAbilities.Select(id => new EncyclopediaGodAbilityPreview.AbilityPreview { key = id, preview = global::Build.Asset<GameObject>("GodAbilityPreview_" + id) }).ToArray();
		page.godAbilityPreview = preview;

		EncyclopediaGodAbilitiesIconsController icons = EncyclopediaRegistry.At<EncyclopediaGodAbilitiesIconsController>("GodAbilityIcons", root, -400, 200);
		// This is the same icon button asset that the cavemen and monsters pages load.
		icons.buttonPrefab = global::Build.Asset<GameObject>("EncyclopediaIcon");
		icons.iconHighlight = global::Build.Sprite("IconHighlight", icons.gameObject, "icon_highlight").gameObject;
		page.godAbilityIcons = icons;
		return root;
	}
}
