// Stand-in for UnityEngine.AndroidJNI: calls on Java objects, handed to the phone's native side (NativeDevice).
using System;

namespace UnityEngine
{
	public static class AndroidJNI
	{
		public static void CallVoidMethod(IntPtr obj, IntPtr methodID, jvalue[] args)
		{
			NativeDevice.Call(methodID, args);
		}

		public static string CallStringMethod(IntPtr obj, IntPtr methodID, jvalue[] args)
		{
			return NativeDevice.Call(methodID, args);
		}
	}
}
