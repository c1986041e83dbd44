// Stand-in for UnityEngine.Component: a part of a GameObject; forwards the GameObject's lookups and messages.
using System;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject owner;

		public GameObject gameObject
		{
			get { return owner; }
		}

		public Transform transform
		{
			get { return (object)owner != null ? owner.transform : null; }
		}

		public string tag
		{
			get { return owner.tag; }
			set { owner.tag = value; }
		}

		internal override string GetName()
		{
			return (object)owner != null ? owner.name : base.GetName();
		}

		internal override void SetName(string value)
		{
			if ((object)owner != null)
			{
				owner.name = value;
			}
			else
			{
				base.SetName(value);
			}
		}

		public bool CompareTag(string tag)
		{
			return owner.CompareTag(tag);
		}

		public Component GetComponent(Type type)
		{
			return owner.GetComponent(type);
		}

		public T GetComponent<T>()
		{
			return owner.GetComponent<T>();
		}

		public Component GetComponent(string type)
		{
			return owner.GetComponent(type);
		}

		public Component[] GetComponents(Type type)
		{
			return owner.GetComponents(type);
		}

		public T[] GetComponents<T>()
		{
			return owner.GetComponents<T>();
		}

		public Component GetComponentInChildren(Type type)
		{
			return owner.GetComponentInChildren(type);
		}

		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			return owner.GetComponentInChildren(type, includeInactive);
		}

		public T GetComponentInChildren<T>()
		{
			return owner.GetComponentInChildren<T>();
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			return owner.GetComponentInChildren<T>(includeInactive);
		}

		public Component[] GetComponentsInChildren(Type type)
		{
			return owner.GetComponentsInChildren(type);
		}

		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			return owner.GetComponentsInChildren(type, includeInactive);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return owner.GetComponentsInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return owner.GetComponentsInChildren<T>(includeInactive);
		}

		public Component GetComponentInParent(Type type)
		{
			return owner.GetComponentInParent(type);
		}

		public T GetComponentInParent<T>()
		{
			return owner.GetComponentInParent<T>();
		}

		public void SendMessage(string methodName)
		{
			owner.SendMessage(methodName);
		}

		public void SendMessage(string methodName, object value)
		{
			owner.SendMessage(methodName, value);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			owner.SendMessage(methodName, options);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			owner.SendMessage(methodName, value, options);
		}

		public void BroadcastMessage(string methodName)
		{
			owner.BroadcastMessage(methodName);
		}

		public void BroadcastMessage(string methodName, object parameter)
		{
			owner.BroadcastMessage(methodName, parameter);
		}

		public void BroadcastMessage(string methodName, SendMessageOptions options)
		{
			owner.BroadcastMessage(methodName, options);
		}

		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			owner.BroadcastMessage(methodName, parameter, options);
		}

		public void SendMessageUpwards(string methodName)
		{
			owner.SendMessageUpwards(methodName);
		}

		public void SendMessageUpwards(string methodName, object value)
		{
			owner.SendMessageUpwards(methodName, value);
		}

		public void SendMessageUpwards(string methodName, SendMessageOptions options)
		{
			owner.SendMessageUpwards(methodName, options);
		}

		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
		{
			owner.SendMessageUpwards(methodName, value, options);
		}
	}
}
