using UnityEngine;

/// <summary>
/// Quake (QuakeAbilityController's quakePrefab): the shaking ground of the map's theme, whose
/// aftershock hurts the ground monsters it reaches.
/// </summary>
public static class QuakePrefab
{
	public static GameObject Build()
	{
		GameObject root = global::Build.Sprite("Quake", null, "quake").gameObject;
		root.AddComponent<tk2dSpriteAnimator>();
		root.AddComponent<QuakeAnimationController>();
		root.AddComponent<SphereCollider>().isTrigger = true;
		root.AddComponent<Rigidbody>().isKinematic = true;
		root.AddComponent<QuakeAfterShockEffect>();
		return root;
	}
}
