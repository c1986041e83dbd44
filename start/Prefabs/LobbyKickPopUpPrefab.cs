using UnityEngine;

/// <summary>
/// KickPlayerPopUp: the pop-up by a tapped player's avatar (KickPlayerController): the name and, for
/// the host, the kick button.
/// </summary>
public static class LobbyKickPopUpPrefab
{
	public static GameObject Build()
	{
		KickPlayerController kick = global::Build.Object<KickPlayerController>("KickPlayerPopUp");
		GameObject root = kick.gameObject;
		root.layer = LayerMask.NameToLayer("UIElements");
		global::Build.Sprite("KickPopUpBackground", root, "kick_popup_background");
		kick.playerNameTextMesh = global::Build.Text("KickPlayerName", root, string.Empty);
		kick.kickButton = LobbyScreenPrefab.Button("KickButton", root, new Vector3(0, -40, 0), "kick_button");
		return root;
	}
}
