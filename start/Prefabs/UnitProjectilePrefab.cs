using UnityEngine;

/// <summary>
/// slingerWarriorProjectile, ...: what a ranged warrior throws, pooled by its launcher, flown along
/// its curve and handed back at the hit; the artillery's shell also damages around where it lands.
/// </summary>
public static class UnitProjectilePrefab
{
	public static GameObject Build(string warriorKey)
	{
		GameObject root = global::Build.Sprite(warriorKey + "Projectile", null, warriorKey + "_projectile").gameObject;
		root.AddComponent<tk2dSpriteAnimator>();
		root.AddComponent<ProjectileAnimationController>();
		root.AddComponent<ProjectileTarget>();
		if (warriorKey == "artilleryWarrior")
		{
			root.AddComponent<SphereCollider>().isTrigger = true;
			root.AddComponent<Rigidbody>().isKinematic = true;
			root.AddComponent<AOEDamage>();
		}
		return root;
	}
}
