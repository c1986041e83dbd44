// Stand-in for UnityEngine.AndroidJNIHelper: method ids and argument arrays for calls to NativeDevice.
using System;

namespace UnityEngine
{
	public static class AndroidJNIHelper
	{
		/// <summary>
		/// Unlike Unity, which looks the method up in javaClass, this ignores the class and finds
		/// the id by name alone.
		/// </summary>
		public static IntPtr GetMethodID(IntPtr javaClass, string methodName)
		{
			return NativeDevice.MethodId(methodName);
		}

		public static jvalue[] CreateJNIArgArray(object[] args)
		{
			jvalue[] values = new jvalue[args.Length];
			for (int i = 0; i < args.Length; i++)
			{
				AndroidJavaObject javaObject = args[i] as AndroidJavaObject;
				if (javaObject != null)
				{
					values[i].l = javaObject.GetRawObject();
				}
				else if (args[i] != null)
				{
					// Unlike Unity, which puts a primitive into its own numeric jvalue field, this
					// turns every non-null argument into a registered object reference.
					values[i].l = NativeDevice.Register(args[i]);
				}
			}
			return values;
		}
	}
}
