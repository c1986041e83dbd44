using UnityEngine;

/// <summary>
/// MoltenRock (the Volcano's ProjectileLauncher): a rock thrown along an arc at a scorched earth
/// tile, which it turns to lava, burning who stands there.
/// </summary>
public static class MoltenRockPrefab
{
	public static GameObject Build()
	{
		GameObject rock = global::Build.Sprite("MoltenRock", null, "molten_rock").gameObject;
		rock.AddComponent<Projectile>();
		rock.AddComponent<MoltenRockController>();
		return rock;
	}
}
