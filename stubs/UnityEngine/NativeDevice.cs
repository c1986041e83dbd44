// Stand-in for the phone's native side behind AndroidJNI: prints each call; getters answer from Settings.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace UnityEngine
{
	public static class NativeDevice
	{
		static readonly Dictionary<IntPtr, object> handles = new Dictionary<IntPtr, object>();
		static readonly Dictionary<string, IntPtr> methodIds = new Dictionary<string, IntPtr>();
		static long nextHandle;

		public static Dictionary<string, string> Settings = new Dictionary<string, string>
		{
			{ "udid", "test-udid" },
			{ "bundleVersion", "1.0" },
			{ "buildConfiguration", "Release" }
		};

		internal static IntPtr Register(object value)
		{
			IntPtr handle = new IntPtr(++nextHandle);
			handles[handle] = value;
			return handle;
		}

		internal static void Release(IntPtr handle)
		{
			handles.Remove(handle);
		}

		internal static IntPtr MethodId(string name)
		{
			IntPtr id;
			if (!methodIds.TryGetValue(name, out id))
			{
				id = Register(name);
				methodIds[name] = id;
			}
			return id;
		}

		// The arguments' values: a java.lang.String object gives its string; a trailing null ends them.
		static List<string> Values(jvalue[] args)
		{
			List<string> values = new List<string>();
			foreach (jvalue arg in args ?? new jvalue[0])
			{
				object value;
				if (arg.l == IntPtr.Zero || !handles.TryGetValue(arg.l, out value))
				{
					continue;
				}
				AndroidJavaObject javaObject = value as AndroidJavaObject;
				values.Add(javaObject != null ? javaObject.Value : Convert.ToString(value));
			}
			return values;
		}

		// A call on the Java object: printed, and for a getter answered as {"result": value}.
		internal static string Call(IntPtr methodId, jvalue[] args)
		{
			object name;
			handles.TryGetValue(methodId, out name);
			List<string> values = Values(args);
			Console.WriteLine("[native] " + name + "(" + string.Join(", ", values) + ")");
			string answer = null;
			if (values.Count >= 2)
			{
				Settings.TryGetValue(values[1], out answer);
			}
			return JsonSerializer.Serialize(new Dictionary<string, string> { { "result", answer } });
		}
	}
}
