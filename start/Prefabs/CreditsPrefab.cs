/*
 * Builds the about-us popup through LevelMapRegistry.Popup: a plain Credits text, a close button
 * at the top right and an Email UDID button below.
 */
using UnityEngine;

/// <summary>
/// Credits: the about-us popup (AboutUsButtonController's creditsPrefab).
/// </summary>
public static class CreditsPrefab
{
	public static GameObject Build()
	{
		UICreditsController credits = LevelMapRegistry.Popup<UICreditsController>("Credits");
		GameObject root = credits.gameObject;
		global::Build.Text("CreditsText", root, "Credits");
		// The controller keeps the close button's GameObject but the UDID button's component.
		credits.buttonClose = LevelMapRegistry.LabelButton("CreditsClose", root, new Vector3(220, 200, 0), "X").gameObject;
		credits.emailUDIDButton = LevelMapRegistry.LabelButton("EmailUDID", root, new Vector3(0, -200, 0), "Email UDID");
		return root;
	}
}
