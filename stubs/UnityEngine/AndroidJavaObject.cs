// Stand-in for UnityEngine.AndroidJavaObject: a Java object on the phone's native side (NativeDevice).
using System;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		readonly IntPtr rawObject;
		readonly IntPtr rawClass;

		public AndroidJavaObject(string className, params object[] args)
		{
			Value = args != null && args.Length > 0 ? Convert.ToString(args[0]) : null;
			rawObject = NativeDevice.Register(this);
			rawClass = NativeDevice.Register(className);
		}

		// The first constructor argument, e.g. the text of a java.lang.String.
		internal string Value { get; private set; }

		public IntPtr GetRawObject()
		{
			return rawObject;
		}

		public IntPtr GetRawClass()
		{
			return rawClass;
		}

		public void Dispose()
		{
			NativeDevice.Release(rawObject);
			NativeDevice.Release(rawClass);
		}
	}
}
