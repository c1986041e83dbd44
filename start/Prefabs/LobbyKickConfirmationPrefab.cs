/*
 * Builds the host's kick confirmation: a background sprite, an empty message text, and yes and no
 * buttons from LobbyScreenPrefab.Button at x -100 and 100 along y -100.
 */
using UnityEngine;

/// <summary>
/// KickPlayerConfirmation: asks the host whether to kick the player (KickPlayerConfirmationController).
/// </summary>
public static class LobbyKickConfirmationPrefab
{
	public static GameObject Build()
	{
		KickPlayerConfirmationController confirm = global::Build.Object<KickPlayerConfirmationController>("KickPlayerConfirmation");
		GameObject root = confirm.gameObject;
		root.layer = LayerMask.NameToLayer("UIElements");
		global::Build.Sprite("KickConfirmationBackground", root, "popup_background");
		confirm.messageTextMesh = global::Build.Text("KickConfirmationMessage", root, string.Empty);
		confirm.yesButton = LobbyScreenPrefab.Button("YesButton", root, new Vector3(-100, -100, 0), "yes_button");
		confirm.noButton = LobbyScreenPrefab.Button("NoButton", root, new Vector3(100, -100, 0), "no_button");
		// The root is moved to z -30 after its children are made, and the children move with it.
		root.transform.position = new Vector3(0, 0, -30);
		return root;
	}
}
