// Stand-in for UnityEngine.GameObject: components, activation, tag and layer, the Find functions and
// SendMessage/BroadcastMessage/SendMessageUpwards by reflection.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true;
		internal bool isAsset;
		internal bool keepOnLoad;
		readonly Transform ownTransform;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			Engine.AddObject(this);
			ownTransform = new Transform();
			Attach(ownTransform);
		}

		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (Type type in components)
			{
				AddComponent(type);
			}
		}

		public Transform transform
		{
			get { return ownTransform; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		/// <summary>
		/// The tag setter here takes any string, unlike Unity, which throws when the tag is not
		/// defined in the project's tag list.
		/// </summary>
		public string tag { get; set; } = "Untagged";

		/// <summary>
		/// Any int is kept here, unlike Unity, which rejects a layer outside 0 to 31 with an error
		/// and leaves the layer unchanged.
		/// </summary>
		public int layer { get; set; }

		public bool activeSelf
		{
			get { return active; }
		}

		public bool activeInHierarchy
		{
			get
			{
				Transform parent = ownTransform.parentTransform;
				return active && ((object)parent == null || parent.gameObject.activeInHierarchy);
			}
		}

		public bool CompareTag(string tag)
		{
			return this.tag == tag;
		}

		public void SetActive(bool value)
		{
			if (active == value)
			{
				return;
			}
			bool before = activeInHierarchy;
			active = value;
			if (before != activeInHierarchy)
			{
				Engine.ActivityChanged(this);
			}
		}

		// Adds what [RequireComponent] asks first; Awake and OnEnable run at once if the object is active.
		public Component AddComponent(Type componentType)
		{
			if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
			{
				Debug.LogError("AddComponent asking for invalid type " + componentType);
				return null;
			}
			if (componentType == typeof(Transform))
			{
				return ownTransform;
			}
			foreach (RequireComponent require in componentType.GetCustomAttributes<RequireComponent>(true))
			{
				foreach (Type required in new[] { require.Type0, require.Type1, require.Type2 })
				{
					if (required != null && !required.IsAbstract && GetComponent(required) == null)
					{
						AddComponent(required);
					}
				}
			}
			Component component = (Component)Activator.CreateInstance(componentType, true);
			Attach(component);
			MonoBehaviour behaviour = component as MonoBehaviour;
			if ((object)behaviour != null)
			{
				Engine.Refresh(behaviour);
			}
			return component;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		// Adds a made component without sending it anything.
		internal void Attach(Component component)
		{
			component.owner = this;
			components.Add(component);
			Engine.ComponentAdded(component);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component component in components)
			{
				if (type.IsInstanceOfType(component))
				{
					return component;
				}
			}
			return null;
		}

		public T GetComponent<T>()
		{
			foreach (Component component in components)
			{
				if (component is T found)
				{
					return found;
				}
			}
			return default(T);
		}

		public Component GetComponent(string type)
		{
			foreach (Component component in components)
			{
				Type t = component.GetType();
				if (t.Name == type || t.FullName == type)
				{
					return component;
				}
			}
			return null;
		}

		public Component[] GetComponents(Type type)
		{
			return ToArray<Component>(Collect(type, false, false, false), type);
		}

		public T[] GetComponents<T>()
		{
			return ToArray<T>(Collect(typeof(T), false, false, false), typeof(T));
		}

		public Component GetComponentInChildren(Type type)
		{
			return GetComponentInChildren(type, false);
		}

		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			List<Component> found = Collect(type, true, includeInactive, true);
			return found.Count > 0 ? found[0] : null;
		}

		public T GetComponentInChildren<T>()
		{
			return GetComponentInChildren<T>(false);
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			List<Component> found = Collect(typeof(T), true, includeInactive, true);
			return found.Count > 0 ? (T)(object)found[0] : default(T);
		}

		public Component[] GetComponentsInChildren(Type type)
		{
			return GetComponentsInChildren(type, false);
		}

		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			return ToArray<Component>(Collect(type, true, includeInactive, false), type);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return ToArray<T>(Collect(typeof(T), true, includeInactive, false), typeof(T));
		}

		// This object and its parents, active ones only.
		public Component GetComponentInParent(Type type)
		{
			for (Transform t = ownTransform; (object)t != null; t = t.parentTransform)
			{
				if (t.gameObject.activeInHierarchy)
				{
					Component found = t.gameObject.GetComponent(type);
					if ((object)found != null)
					{
						return found;
					}
				}
			}
			return null;
		}

		public T GetComponentInParent<T>()
		{
			return (T)(object)GetComponentInParent(typeof(T));
		}

		List<Component> Collect(Type type, bool children, bool includeInactive, bool firstOnly)
		{
			List<Component> found = new List<Component>();
			Collect(this, type, children, includeInactive, firstOnly, found);
			return found;
		}

		static void Collect(GameObject go, Type type, bool children, bool includeInactive, bool firstOnly, List<Component> found)
		{
			if (children && !includeInactive && !go.activeInHierarchy)
			{
				return;
			}
			foreach (Component component in go.components)
			{
				if (type.IsInstanceOfType(component))
				{
					found.Add(component);
					if (firstOnly)
					{
						return;
					}
				}
			}
			if (!children)
			{
				return;
			}
			foreach (Transform child in go.ownTransform.children)
			{
				Collect(child.gameObject, type, true, includeInactive, firstOnly, found);
				if (firstOnly && found.Count > 0)
				{
					return;
				}
			}
		}

		// An array of the asked element type where it can be, so casts to the exact array type work.
		static T[] ToArray<T>(List<Component> found, Type type)
		{
			if (typeof(T) == typeof(Component) && typeof(Component).IsAssignableFrom(type) && type != typeof(Component))
			{
				Array typed = Array.CreateInstance(type, found.Count);
				for (int i = 0; i < found.Count; i++)
				{
					typed.SetValue(found[i], i);
				}
				return (T[])(object)typed;
			}
			T[] result = new T[found.Count];
			for (int i = 0; i < found.Count; i++)
			{
				result[i] = (T)(object)found[i];
			}
			return result;
		}

		public void SendMessage(string methodName)
		{
			Messages.SendTo(this, methodName, null, false, SendMessageOptions.RequireReceiver, 0);
		}

		public void SendMessage(string methodName, object value)
		{
			Messages.SendTo(this, methodName, value, true, SendMessageOptions.RequireReceiver, 0);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			Messages.SendTo(this, methodName, null, false, options, 0);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			Messages.SendTo(this, methodName, value, true, options, 0);
		}

		public void BroadcastMessage(string methodName)
		{
			Messages.SendTo(this, methodName, null, false, SendMessageOptions.RequireReceiver, 1);
		}

		public void BroadcastMessage(string methodName, object parameter)
		{
			Messages.SendTo(this, methodName, parameter, true, SendMessageOptions.RequireReceiver, 1);
		}

		public void BroadcastMessage(string methodName, SendMessageOptions options)
		{
			Messages.SendTo(this, methodName, null, false, options, 1);
		}

		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			Messages.SendTo(this, methodName, parameter, true, options, 1);
		}

		public void SendMessageUpwards(string methodName)
		{
			Messages.SendTo(this, methodName, null, false, SendMessageOptions.RequireReceiver, -1);
		}

		public void SendMessageUpwards(string methodName, object value)
		{
			Messages.SendTo(this, methodName, value, true, SendMessageOptions.RequireReceiver, -1);
		}

		public void SendMessageUpwards(string methodName, SendMessageOptions options)
		{
			Messages.SendTo(this, methodName, null, false, options, -1);
		}

		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
		{
			Messages.SendTo(this, methodName, value, true, options, -1);
		}

		// By name, or by path with '/' (a leading '/' starts at a root), among active objects.
		public static GameObject Find(string name)
		{
			bool fromRoot = name.StartsWith("/");
			string[] parts = name.Trim('/').Split('/');
			foreach (GameObject go in Engine.LiveObjects())
			{
				if (go.name != parts[parts.Length - 1] || !go.activeInHierarchy)
				{
					continue;
				}
				Transform t = go.ownTransform;
				bool match = true;
				for (int i = parts.Length - 2; i >= 0 && match; i--)
				{
					t = t.parentTransform;
					match = (object)t != null && t.name == parts[i];
				}
				if (match && (!fromRoot || (object)t.parentTransform == null))
				{
					return go;
				}
			}
			return null;
		}

		public static GameObject FindWithTag(string tag)
		{
			return FindGameObjectWithTag(tag);
		}

		/// <summary>
		/// A tag that is not defined gives null in this stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject go in Engine.LiveObjects())
			{
				if (go.tag == tag && go.activeInHierarchy)
				{
					return go;
				}
			}
			return null;
		}

		/// <summary>
		/// A tag that is not defined gives an empty array in this stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> found = new List<GameObject>();
			foreach (GameObject go in Engine.LiveObjects())
			{
				if (go.tag == tag && go.activeInHierarchy)
				{
					found.Add(go);
				}
			}
			return found.ToArray();
		}
	}
}
