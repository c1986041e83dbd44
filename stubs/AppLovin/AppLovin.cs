// Stand-in for the AppLovin ads SDK: prints each call and shows no ad.
using UnityEngine;

public static class AppLovin
{
	public static void SetUnityAdListener(string gameObjectName)
	{
		Debug.Log("AppLovin.SetUnityAdListener(" + gameObjectName + ")");
	}
}
