using UnityEngine;

/// <summary>
/// A sound that outlives scene loads (SplashScreenController's persistingSoundPrefab).
/// </summary>
public static class PersistingSoundPrefab
{
	public static GameObject Build()
	{
		return global::Build.Object<PersistingSoundScript>("PersistingSound").gameObject;
	}
}
