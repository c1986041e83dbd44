using UnityEngine;

// Which phone platform the game runs on.
public static class DeviceRecognizer
{
	public static bool IsPlatformIOS()
	{
		return Application.platform == RuntimePlatform.IPhonePlayer;
	}

	public static bool IsPlatformAndroid()
	{
		return Application.platform == RuntimePlatform.Android;
	}
}
