using UnityEngine;

/// <summary>
/// HeroRockProjectile: the rock a ranged hero throws, flown along its curve and handed back to the
/// hero's pool at the hit.
/// </summary>
public static class HeroRockProjectilePrefab
{
	public static GameObject Build()
	{
		GameObject rock = global::Build.Sprite("HeroRockProjectile", null, "rock_projectile").gameObject;
		rock.AddComponent<ProjectileAnimationController>();
		rock.AddComponent<ProjectileTarget>();
		return rock;
	}
}
