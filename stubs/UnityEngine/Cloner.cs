// Engine helper (no Unity counterpart): Object.Instantiate. Clones a GameObject's whole hierarchy: each component
// is made new (so field initialisers run) and gets the serialized state copied, with references into the
// original hierarchy pointing to the clones. Serialized means public or [SerializeField] fields, not
// [NonSerialized], static, readonly or delegates, of types Unity serializes (a null list or array comes out
// empty, as Unity's serializer has no null ones); the stand-ins' own components (this assembly) get their
// private fields copied too.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Cloner
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		const int MaxDepth = 10;

		static readonly object Skip = new object();
		static readonly Assembly stubs = typeof(Object).Assembly;

		internal static Object Instantiate(Object original, Transform parent, bool worldSpace, bool placed, Vector3 position, Quaternion rotation)
		{
			if (original == null)
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			if ((object)source == null)
			{
				Object copy = (Object)Create(original.GetType());
				map[original] = copy;
				CopyFields(original, copy, map, 0);
				copy.name = original.name + "(Clone)";
				return copy;
			}

			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			List<GameObject> made = new List<GameObject>();
			GameObject root = CloneTree(source, null, map, pairs, made);
			root.name = source.name + "(Clone)";
			foreach (KeyValuePair<Component, Component> pair in pairs)
			{
				CopyFields(pair.Key, pair.Value, map, 0);
			}

			Transform t = root.transform;
			if (parent != null)
			{
				t.SetParent(parent, false);
			}
			if (placed)
			{
				t.position = position;
				t.rotation = rotation;
			}
			else if (parent == null || worldSpace)
			{
				t.position = source.transform.position;
				t.rotation = source.transform.rotation;
			}

			foreach (GameObject go in made)
			{
				foreach (Component component in go.components.ToArray())
				{
					if (component is MonoBehaviour b)
					{
						Engine.Refresh(b);
					}
				}
			}
			return (Object)map[original];
		}

		static GameObject CloneTree(GameObject source, GameObject parent, Dictionary<object, object> map,
			List<KeyValuePair<Component, Component>> pairs, List<GameObject> made)
		{
			GameObject go = new GameObject(source.name);
			go.active = source.active;
			go.tag = source.tag;
			go.layer = source.layer;
			Transform from = source.transform;
			Transform to = go.transform;
			to.localPosition = from.localPosition;
			to.localRotation = from.localRotation;
			to.localScale = from.localScale;
			if ((object)parent != null)
			{
				to.parentTransform = parent.transform;
				parent.transform.children.Add(to);
			}
			map[source] = go;
			map[from] = to;
			made.Add(go);
			foreach (Component component in source.components)
			{
				if (component is Transform || component.destroyed)
				{
					continue;
				}
				Component copy = (Component)Create(component.GetType());
				if (component is Behaviour behaviour)
				{
					((Behaviour)copy).enabledSelf = behaviour.enabledSelf;
				}
				go.Attach(copy);
				map[component] = copy;
				pairs.Add(new KeyValuePair<Component, Component>(component, copy));
			}
			foreach (Transform child in from.children)
			{
				if (!child.destroyed)
				{
					CloneTree(child.gameObject, go, map, pairs, made);
				}
			}
			return go;
		}

		static object Create(Type type)
		{
			if (type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
			{
				return Activator.CreateInstance(type, true);
			}
			return RuntimeHelpers.GetUninitializedObject(type);
		}

		// The fields of each class from the object's own up to (not into) the engine's base classes.
		static void CopyFields(object from, object to, Dictionary<object, object> map, int depth)
		{
			for (Type t = from.GetType(); t != null && !IsEngineBase(t); t = t.BaseType)
			{
				bool own = t.Assembly == stubs;
				foreach (FieldInfo f in t.GetFields(Fields))
				{
					if (!Copied(f, own))
					{
						continue;
					}
					object original = f.GetValue(from);
					// Unity's serializer has no null list or array: the clone gets an empty one.
					object value = original == null && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) ? Empty(f.FieldType) : Copy(original, map, depth);
					if (value != Skip)
					{
						f.SetValue(to, value);
					}
				}
			}
		}

		static object Empty(Type t)
		{
			if (t.IsArray)
			{
				return Array.CreateInstance(t.GetElementType(), 0);
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				return Activator.CreateInstance(t);
			}
			// Any other type gives null, so a null field of a serializable plain class stays null
			// in the clone. Unity's serializer has no null for such classes and gives the clone a
			// new instance.
			return null;
		}

		static bool IsEngineBase(Type t)
		{
			return t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component) || t == typeof(Object)
				|| t == typeof(object) || t == typeof(ValueType);
		}

		static bool Copied(FieldInfo f, bool own)
		{
			if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false))
			{
				return false;
			}
			if (!own && !f.IsPublic && !f.IsDefined(typeof(SerializeField), true))
			{
				return false;
			}
			return Serializable(f.FieldType);
		}

		static bool Serializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
			{
				return true;
			}
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsPointer)
			{
				return false;
			}
			if (t.IsArray)
			{
				return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				return Serializable(t.GetGenericArguments()[0]);
			}
			if (t.IsValueType)
			{
				return true;
			}
			if (t.IsInterface || t.IsAbstract || t == typeof(object) || (t.Namespace != null && t.Namespace.StartsWith("System")))
			{
				return false;
			}
			return t.IsDefined(typeof(SerializableAttribute), false);
		}

		// The value for the clone; Skip leaves the clone's own (initialiser) value.
		static object Copy(object value, Dictionary<object, object> map, int depth)
		{
			if (value == null)
			{
				return null;
			}
			if (value is Object o)
			{
				object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			Type t = value.GetType();
			if (t.IsPrimitive || t.IsEnum || value is string || value is decimal)
			{
				return value;
			}
			if (depth >= MaxDepth)
			{
				return value;
			}
			if (value is Array array)
			{
				Type element = t.GetElementType();
				Array copy = Array.CreateInstance(element, array.Length);
				for (int i = 0; i < array.Length; i++)
				{
					object item = Copy(array.GetValue(i), map, depth + 1);
					copy.SetValue(item == Skip ? array.GetValue(i) : item, i);
				}
				return copy;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(t);
				foreach (object entry in (IList)value)
				{
					object item = Copy(entry, map, depth + 1);
					list.Add(item == Skip ? entry : item);
				}
				return list;
			}
			if (t.IsValueType && t.Namespace == "UnityEngine")
			{
				return value;
			}
			if (!Serializable(t))
			{
				return Skip;
			}
			object clone;
			// Plain objects are cloned once and shared through the map, so two fields that point
			// to one serializable object still share one clone. Unity's serializer keeps no
			// references for such classes and gives each field its own copy.
			if (map.TryGetValue(value, out clone))
			{
				return clone;
			}
			clone = Create(t);
			if (!t.IsValueType)
			{
				map[value] = clone;
			}
			CopyFields(value, clone, map, depth + 1);
			return clone;
		}
	}
}
