using UnityEngine;

/// <summary>
/// WaveCompassPopup: in a game of several players, who is still to call the first wave and the
/// time left before it starts by itself (NetworkMonsterWavesHandler's
/// beginningWaveCompassPopupPrefab).
/// </summary>
public static class WaveCompassPopupPrefab
{
	public static GameObject Build()
	{
		WaveCompassPopupHandler popup = global::Build.Object<WaveCompassPopupHandler>("WaveCompassPopup");
		GameObject root = popup.gameObject;
		root.layer = LayerMask.NameToLayer("UIElements");
		root.AddComponent<BoxCollider>().size = new Vector3(400, 120, 1);
		popup.uiItem = root.AddComponent<tk2dUIItem>();
		global::Build.Sprite("Background", root, "wave_compass_background");
		popup.displayTextMesh = global::Build.Text("CompassMessage", root, "");
		popup.timerTextMesh = global::Build.Text("CompassTimer", root, "");
		popup.timerTextMesh.transform.localPosition = new Vector3(0, -40, 0);
		root.transform.localPosition = new Vector3(0, 250, 0);
		return root;
	}
}
