using UnityEngine;

/// <summary>
/// WaveInfoPopup: the next wave's monsters beside its indicator; a tap on it calls the wave
/// (WaveIndicatorHandler's waveInfoPopupPrefab).
/// </summary>
public static class WaveInfoPopupPrefab
{
	public static GameObject Build()
	{
		WaveInfoPopupController popup = global::Build.Object<WaveInfoPopupController>("WaveInfoPopup");
		GameObject root = popup.gameObject;
		root.tag = SpawnWaveButton.WaveInfoPopUpTag;
		root.AddComponent<BoxCollider>().size = new Vector3(200, 80, 1);
		popup.uiItem = root.AddComponent<tk2dUIItem>();
		global::Build.Sprite("Background", root, "wave_info_background");
		popup.waveTextLabel = global::Build.Text("WaveText", root, "");
		popup.footerText = global::Build.Text("Footer", root, "");
		popup.footerText.transform.localPosition = new Vector3(0, -30, 0);
		return root;
	}
}
