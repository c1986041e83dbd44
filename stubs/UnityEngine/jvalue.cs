// Stand-in for UnityEngine.jvalue: a JNI argument; here only an object handle.
using System;

namespace UnityEngine
{
	public struct jvalue
	{
		public IntPtr l;
	}
}
