// Engine helper (no Unity counterpart): finds a behaviour's message methods by name (private ones and those of
// base classes too, cached per type) and calls them, logging what they throw as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Messages
	{
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		sealed class Receiver
		{
			internal MethodInfo method;
			internal Type parameter;
		}

		static readonly Dictionary<(Type, string), Receiver[]> cache = new Dictionary<(Type, string), Receiver[]>();

		// Methods with that name and no or one parameter, the most derived class first.
		static Receiver[] Candidates(Type type, string name)
		{
			Receiver[] found;
			if (cache.TryGetValue((type, name), out found))
			{
				return found;
			}
			List<MethodInfo> methods = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(Flags))
				{
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1
						&& !methods.Exists(o => o.GetBaseDefinition() == m.GetBaseDefinition()))
					{
						methods.Add(m);
					}
				}
			}
			found = methods.ConvertAll(m =>
			{
				ParameterInfo[] ps = m.GetParameters();
				return new Receiver { method = m, parameter = ps.Length == 1 ? ps[0].ParameterType : null };
			}).ToArray();
			cache[(type, name)] = found;
			return found;
		}

		static Receiver Pick(Type type, string name, object arg, bool hasArg)
		{
			Receiver[] candidates = Candidates(type, name);
			if (candidates.Length == 0)
			{
				return null;
			}
			foreach (Receiver r in candidates)
			{
				if (!hasArg && r.parameter == null)
				{
					return r;
				}
				if (hasArg && r.parameter != null && (arg == null ? !r.parameter.IsValueType : r.parameter.IsInstanceOfType(arg)))
				{
					return r;
				}
			}
			return candidates[0];
		}

		internal static bool Has(Type type, string name)
		{
			return Candidates(type, name).Length > 0;
		}

		// Calls the method and gives back what it returns; null if it is missing or throws.
		internal static object Call(MonoBehaviour target, string name, object arg = null, bool hasArg = false)
		{
			Receiver r = Pick(target.GetType(), name, arg, hasArg);
			return r == null ? null : Invoke(target, r, arg);
		}

		static object Invoke(object target, Receiver r, object arg)
		{
			object[] args = r.parameter == null ? null : new[] { Convert(arg, r.parameter) };
			try
			{
				return r.method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				return null;
			}
		}

		static object Convert(object arg, Type type)
		{
			if (arg == null)
			{
				return type.IsValueType ? Activator.CreateInstance(type) : null;
			}
			if (!type.IsInstanceOfType(arg) && arg is IConvertible && (type.IsPrimitive || type.IsEnum))
			{
				return type.IsEnum ? Enum.ToObject(type, arg) : System.Convert.ChangeType(arg, type);
			}
			return arg;
		}

		// A message as Unity sends it: a method that gives back an IEnumerator runs as a coroutine.
		internal static bool Send(MonoBehaviour target, string name, object arg = null, bool hasArg = false)
		{
			Receiver r = Pick(target.GetType(), name, arg, hasArg);
			if (r == null)
			{
				return false;
			}
			IEnumerator routine = Invoke(target, r, arg) as IEnumerator;
			if (routine != null)
			{
				Coroutines.Start(target, routine, name);
			}
			return true;
		}

		// direction: 0 this object, 1 it and its children, -1 it and its parents. Active objects only;
		// every MonoBehaviour there gets it, enabled or not.
		internal static void SendTo(GameObject go, string name, object arg, bool hasArg, SendMessageOptions options, int direction)
		{
			List<GameObject> targets = new List<GameObject>();
			if (direction > 0)
			{
				AddTree(go, targets);
			}
			else
			{
				for (Transform t = go.transform; (object)t != null; t = direction < 0 ? t.parentTransform : null)
				{
					targets.Add(t.gameObject);
				}
			}
			bool received = false;
			foreach (GameObject target in targets)
			{
				if (target.destroyed || !target.activeInHierarchy)
				{
					continue;
				}
				foreach (Component component in target.components.ToArray())
				{
					MonoBehaviour behaviour = component as MonoBehaviour;
					if ((object)behaviour != null && !behaviour.destroyed && Send(behaviour, name, arg, hasArg))
					{
						received = true;
					}
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + name + " has no receiver!");
			}
		}

		static void AddTree(GameObject go, List<GameObject> list)
		{
			list.Add(go);
			foreach (Transform child in go.transform.children)
			{
				AddTree(child.gameObject, list);
			}
		}
	}
}
