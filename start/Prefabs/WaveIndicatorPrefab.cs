using UnityEngine;

/// <summary>
/// WaveIndicator: the marker at a path's start showing the next wave; the first tap shows the
/// wave's info, the second calls it, through the lobby's players when hosting
/// (WaveIndicatorHandler's waveIndicatorPrefab).
/// </summary>
public static class WaveIndicatorPrefab
{
	public static GameObject Build()
	{
		WaveIndicatorController indicator = global::Build.Object<WaveIndicatorController>("WaveIndicator");
		GameObject root = indicator.gameObject;
		root.AddComponent<BoxCollider>().size = new Vector3(60, 60, 1);
		indicator.button = root.AddComponent<tk2dUIItem>();
		indicator.myTransform = root.transform;
		indicator.waveIndicatorArrow = global::Build.Sprite("Arrow", root, "wave_indicator_arrow").transform;
		indicator.waveIcon = global::Build.Sprite("WaveIcon", root, "wave_icon");
		indicator.waveIcon.gameObject.AddComponent<RendererVisibility>().gameObjectToNotify = root;
		indicator.glow = global::Build.Sprite("Glow", root, "wave_indicator_glow").gameObject;
		indicator.waveProgressAnimator = global::Build.Sprite("Progress", root, "wave_progress").gameObject.AddComponent<tk2dSpriteAnimator>();

		SpawnWaveButton spawn = root.AddComponent<SpawnWaveButton>();
		spawn.button = indicator.button;
		spawn.waveIndicatorController = indicator;
		spawn.waveIndicatorArrowGameObject = indicator.waveIndicatorArrow.gameObject;
		spawn.WaveIndicatorTouchDelayPrefab = global::Build.Asset<GameObject>("WaveIndicatorTouchDelay");

		root.AddComponent<NetworkView>();
		NetworkWaveIndicatorController network = root.AddComponent<NetworkWaveIndicatorController>();
		network.waveIndicatorController = indicator;
		network.spawnWaveButton = spawn;
		return root;
	}
}
