using UnityEngine;

/// <summary>
/// ExperienceBar (CaveUpgrader.experienceBarPrefab): the bar by a cave that fills as the hero
/// dances there.
/// </summary>
public static class ExperienceBarPrefab
{
	public static GameObject Build()
	{
		ExperienceBarController bar = global::Build.Object<ExperienceBarController>("ExperienceBar");
		global::Build.Sprite("Back", bar.gameObject, "experience_back");
		global::Build.Object<tk2dClippedSprite>("Fill", bar.gameObject).SetSprite("experience_fill");
		return bar.gameObject;
	}
}
