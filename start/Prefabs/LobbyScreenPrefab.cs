/*
 * Builds the lobby screen at runtime and wires each part it creates into the fields of the root's
 * GameLobbyController: the lobby name text and input, the rename, join and close buttons, and a
 * list holder with one hidden row template. A ConnectedPlayersController child gets the kick
 * pop-up and kick confirmation assets and three hidden avatar buttons, each carrying a hidden
 * glow, in its Avatars list. The Button helper is also used by LobbyKickPopUpPrefab for its kick
 * button.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// LobbyScreen: the lobby screen (GameLobbyController): this player's lobby name, the lobbies found,
/// join and close; and the host's connected players (ConnectedPlayersController), tapped to kick.
/// </summary>
public static class LobbyScreenPrefab
{
	public static GameObject Build()
	{
		GameLobbyController lobby = global::Build.Object<GameLobbyController>("LobbyScreen");
		GameObject root = lobby.gameObject;
		root.layer = LayerMask.NameToLayer("UIElements");
		global::Build.Sprite("LobbyBackground", root, "lobby_background");

		lobby.lobbyNameTextMesh = global::Build.Text("LobbyNameText", root, string.Empty);
		lobby.lobbyNameTextMesh.transform.localPosition = new Vector3(0, 250, 0);
		lobby.lobbyNameInput = global::Build.Object<tk2dUITextInput>("LobbyNameInput", root);
		lobby.renameButton = Button("RenameButton", root, new Vector3(250, 250, 0), "rename_button");
		lobby.joinButton = Button("JoinButton", root, new Vector3(-150, -250, 0), "join_button");
		lobby.closeButton = Button("CloseButton", root, new Vector3(350, 300, 0), "close_button");

		lobby.lobbyItemHolder = global::Build.Object("LobbyItemHolder", root).transform;
		// Passing a null sprite name gives a row with no sprite of its own; its only visible part
		// is the text child added next.
		tk2dUIItem row = Button("LobbyItemTemplate", lobby.lobbyItemHolder.gameObject, Vector3.zero, null);
		global::Build.Text("LobbyItemText", row.gameObject, string.Empty);
		// The template is deactivated before it is stored, so the template row itself is not drawn
		// in the list.
		row.gameObject.SetActive(false);
		lobby.lobbyItemTemplate = row.gameObject;
		// The holder is moved after the template is parented at local zero, so the template
		// follows the holder to (-150, 150).
		lobby.lobbyItemHolder.localPosition = new Vector3(-150, 150, 0);

		ConnectedPlayersController players = global::Build.Object<ConnectedPlayersController>("ConnectedPlayers", root);
		players.kickPopUpPrefab = global::Build.Asset<GameObject>("KickPlayerPopUp");
		players.kickConfirmationPrefab = global::Build.Asset<GameObject>("KickPlayerConfirmation");
		players.Avatars = new List<GameObject>();
		// Avatar i sits at y = 120 - i * 80 with sprite "player" + (i + 1): i = 1 gives y 40 and
		// "player2", i = 2 gives -40 and "player3", i = 3 gives -120 and "player4". Avatars is
		// filled in that same order.
		for (int i = 1; i <= 3; i++)
		{
			tk2dUIItem avatar = Button("PlayerAvatar" + i, players.gameObject, new Vector3(0, 120 - i * 80, 0), "player" + (i + 1));
			ConnectedPlayersAvatarController avatarController = avatar.gameObject.AddComponent<ConnectedPlayersAvatarController>();
			avatarController.GlowSpriteGO = global::Build.Sprite("PlayerAvatarGlow" + i, avatar.gameObject, "player_glow").gameObject;
			avatarController.GlowSpriteGO.transform.localPosition = Vector3.zero;
			avatarController.GlowSpriteGO.SetActive(false);
			avatar.gameObject.SetActive(false);
			players.Avatars.Add(avatar.gameObject);
		}
		players.transform.localPosition = new Vector3(250, 0, 0);
		// Unlike the local placements above, this sets the root's world position.
		root.transform.position = new Vector3(0, 0, -20);
		return root;
	}

	/// <summary>
	/// A UI button showing a sprite (none when spriteName is null).
	/// </summary>
	internal static tk2dUIItem Button(string name, GameObject parent, Vector3 localPosition, string spriteName)
	{
		tk2dUIItem item = global::Build.Button(name, parent, localPosition);
		// A null sprite name skips the sprite component and leaves a bare button, as for the lobby
		// row template.
		if (spriteName != null)
		{
			item.gameObject.AddComponent<tk2dSprite>().SetSprite(spriteName);
		}
		return item;
	}
}
