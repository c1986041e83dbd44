using UnityEngine;
using System.Runtime.InteropServices;

public class MailMapsBinding {
	
	#if UNITY_IPHONE
	[DllImport ("__Internal")]
	extern static private void _MailMaps();
	#endif
	
	public static void MailMaps(){
		if(Application.platform != RuntimePlatform.OSXEditor){
			#if UNITY_IPHONE
			_MailMaps();
			#endif
		}
	}
}
