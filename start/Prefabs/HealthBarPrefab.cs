using UnityEngine;

/// <summary>
/// HealthBar (BarricadeCustomization, BoneBarricadesHandler): the bar over a bone barricade,
/// hidden while it is whole, its fill scaled to the health left.
/// </summary>
public static class HealthBarPrefab
{
	public static GameObject Build()
	{
		HealthBarController healthBar = global::Build.Object<HealthBarController>("HealthBar");
		healthBar.bar = global::Build.Sprite("Bar", healthBar.gameObject, "healthbar_back").gameObject;
		healthBar.fill = global::Build.Sprite("Fill", healthBar.bar, "healthbar_fill").transform;
		return healthBar.gameObject;
	}
}
