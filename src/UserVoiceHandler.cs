using UnityEngine;

// Opens the UserVoice help and feedback screen, which the phone's native side shows.
public class UserVoiceHandler : MonoBehaviour
{
	public CavemanConfigXML Config;

	public void LaunchUserVoice()
	{
		NativeInterface.CallNativeMethod(this, NativeInterfaceClasses.UserVoiceHelper, "launchUserVoice");
	}
}
