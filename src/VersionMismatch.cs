using UnityEngine;

// Whether the app's version differs from the one that ran last (kept in PlayerPrefs "app_version"),
// i.e. whether the app was updated since; the current version is then stored. On a phone the
// version is the native bundle version, elsewhere Application.version.
public static class VersionMismatch
{
	public const string AppVersionKey = "app_version";

	public static bool IsVersionMismatch()
	{
		string current = CurrentVersion();
		string stored = PlayerPrefs.GetString(AppVersionKey, string.Empty);
		if (stored == current)
		{
			return false;
		}
		PlayerPrefs.SetString(AppVersionKey, current);
		PlayerPrefs.Save();
		return true;
	}

	private static string CurrentVersion()
	{
		string version = null;
		if (Application.platform == RuntimePlatform.Android)
		{
			version = NativeInterface.CallNativeMethod<string>(null, AndroidNativeInterfaceClasses.AppInfoHelper, AppInfoMethods.bundleVersion);
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			version = NativeInterface.CallNativeMethod<string>(null, NativeInterfaceClasses.AppInfo, AppInfoMethods.bundleVersion);
		}
		return string.IsNullOrEmpty(version) ? Application.version : version;
	}
}
