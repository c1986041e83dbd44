using UnityEngine;

/// <summary>
/// Landing: the first scene; FirstSceneLoader starts the game from here.
/// </summary>
public static class LandingScene
{
	public static void Build()
	{
		global::Build.Cameras();
		global::Build.Object<FirstSceneLoader>("FirstSceneLoader");
		ServicesRegistry.BuildLandingObjects();
	}
}
