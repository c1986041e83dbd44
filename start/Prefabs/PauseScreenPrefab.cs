/*
 * Builds the pause popup through LevelMapRegistry.Popup with a title, two toggles and four label
 * buttons. Each control is stored in a PauseScreenController field as a GameObject. The controller
 * also gets the to_battle clip and the PersistingSound asset, as StageSelectPopup's does.
 */
using UnityEngine;

/// <summary>
/// PauseScreen: the pause popup with the sound and music toggles, Restart, Quit, Help and Close
/// (PauseButtonController's pauseScreenPrefab).
/// </summary>
public static class PauseScreenPrefab
{
	public static GameObject Build()
	{
		PauseScreenController screen = LevelMapRegistry.Popup<PauseScreenController>("PauseScreen");
		GameObject root = screen.gameObject;
		global::Build.Text("Title", root, "Paused").transform.localPosition = new Vector3(0, 200, 0);
		// The sound and music toggles sit side by side at x -80 and 80. Restart and Quit mirror
		// each other at x -100 and 100 further down, and Help sits centred below them.
		screen.buttonSfx = LevelMapRegistry.Toggle("Sound", root, new Vector3(-80, 80, 0), "sound").gameObject;
		screen.buttonBgm = LevelMapRegistry.Toggle("Music", root, new Vector3(80, 80, 0), "music").gameObject;
		screen.buttonRestart = LevelMapRegistry.LabelButton("Restart", root, new Vector3(-100, -60, 0), "Restart").gameObject;
		screen.buttonQuit = LevelMapRegistry.LabelButton("Quit", root, new Vector3(100, -60, 0), "Quit").gameObject;
		screen.buttonHelp = LevelMapRegistry.LabelButton("Help", root, new Vector3(0, -160, 0), "Help").gameObject;
		// Close sits in the top corner with an "X" label, like the Close buttons of the other
		// popups built here.
		screen.buttonClose = LevelMapRegistry.LabelButton("Close", root, new Vector3(220, 200, 0), "X").gameObject;
		screen.toBattleAudioClip = global::Build.Asset<AudioClip>("to_battle");
		screen.persistingSoundPrefab = global::Build.Asset<GameObject>("PersistingSound");
		return root;
	}
}
