using UnityEngine;

/// <summary>
/// OutOfScreenWaveIndicator: at the screen's edge, the icon of a wave whose indicator is off
/// screen, with an arrow to it (WaveIndicatorHandler's outOfScreenWaveIndicatorPrefab).
/// </summary>
public static class OutOfScreenWaveIndicatorPrefab
{
	public static GameObject Build()
	{
		OutOfScreenIndicator indicator = global::Build.Object<OutOfScreenIndicator>("OutOfScreenWaveIndicator");
		GameObject root = indicator.gameObject;
		root.layer = LayerMask.NameToLayer("UIElements");
		indicator.icon = global::Build.Sprite("OffScreenWaveIcon", root, "wave_icon");
		indicator.indicatorArrow = global::Build.Sprite("OffScreenWaveArrow", root, "wave_indicator_arrow").gameObject;
		return root;
	}
}
