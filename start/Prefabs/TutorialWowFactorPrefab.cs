using UnityEngine;

/// <summary>
/// WowFactor: the level-1 finale (loaded by name by the level-1 handler): helpers come when the
/// mammoth arrives; its two speech bubbles rise over the hero.
/// </summary>
public static class TutorialWowFactorPrefab
{
	public static GameObject Build()
	{
		WowFactor wow = global::Build.Object<WowFactor>("WowFactor");
		wow.waveAlertAudioClip = global::Build.Asset<AudioClip>("wave_alert");
		wow.textBoxController = TutorialRegistry.Textbox(wow.gameObject);
		wow.secondTextBoxController = TutorialRegistry.Textbox(wow.gameObject);
		wow.secondTextBoxController.name = "SecondTextbox";
		return wow.gameObject;
	}
}
