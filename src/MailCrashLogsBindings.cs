/*
 * Sends a native crash-log mail request through GameHandler, only on Android.
 */
using UnityEngine;

public class MailCrashLogsBindings : MonoBehaviour {

	public static void MailCrashLogs(){
		if (!DeviceRecognizer.IsPlatformIOS() && DeviceRecognizer.IsPlatformAndroid()) {
			NativeInterface.CallNativeMethod(Singleton<GameHandler>.Instance, "MailCrashLogsBinding", "mailCrashLogs");
		}
	}
}
