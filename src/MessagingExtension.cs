/*
 * Keeps two separate registries: per-object events as one multicast delegate per name inside a
 * dictionary attached to the GameObject, and global events as an ordered list of owner-and-handler
 * pairs per name. Raising a per-object event invokes that object's delegate when it has the
 * requested callback shape. Broadcasting a global event first prunes pairs whose owner is
 * destroyed, then copies the matching handlers out and calls them in the order they were added.
 * Neither path throws when nobody listens.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

// Events by name on one GameObject (AddEventListener/RaiseEvent) and events for everyone
// (AddGlobalEventListener/BroadcastGlobal), with zero to three arguments. A global listener belongs
// to the object that added it and is dropped once that object is destroyed.
public static class MessagingExtension
{
	/// <summary>
	/// One global registration; its owner is checked on every broadcast of its event name.
	/// </summary>
	private class GlobalListener
	{
		public GameObject owner;
		public Delegate handler;
	}

	/// <summary>
	/// ConditionalWeakTable holds its GameObject keys weakly, so an object's dictionary lives only
	/// while the managed GameObject is otherwise reachable and needs no cleanup.
	/// </summary>
	private static readonly ConditionalWeakTable<GameObject, Dictionary<string, Delegate>> objectEvents = new ConditionalWeakTable<GameObject, Dictionary<string, Delegate>>();
	private static readonly Dictionary<string, List<GlobalListener>> globalEvents = new Dictionary<string, List<GlobalListener>>();

	private static void Add(GameObject go, string eventName, Delegate handler)
	{
		// The dictionary is created on an object's first listener. Different callback shapes under
		// one name on the same object make Delegate.Combine throw ArgumentException.
		Dictionary<string, Delegate> events = objectEvents.GetValue(go, key => new Dictionary<string, Delegate>());
		Delegate current;
		events.TryGetValue(eventName, out current);
		events[eventName] = Delegate.Combine(current, handler);
	}

	private static void Remove(GameObject go, string eventName, Delegate handler)
	{
		Dictionary<string, Delegate> events;
		Delegate current;
		// Removing from an object or name that never had listeners does nothing.
		if (objectEvents.TryGetValue(go, out events) && events.TryGetValue(eventName, out current))
		{
			current = Delegate.Remove(current, handler);
			if (current == null)
			{
				events.Remove(eventName);
			}
			else
			{
				events[eventName] = current;
			}
		}
	}

	private static T Get<T>(GameObject go, string eventName) where T : class
	{
		Dictionary<string, Delegate> events;
		Delegate current;
		if (objectEvents.TryGetValue(go, out events) && events.TryGetValue(eventName, out current))
		{
			// A delegate of another callback shape casts to null, so RaiseEvent with the wrong
			// arguments silently calls nothing.
			return current as T;
		}
		return null;
	}

	private static void AddGlobal(GameObject owner, string eventName, Delegate handler)
	{
		List<GlobalListener> listeners;
		if (!globalEvents.TryGetValue(eventName, out listeners))
		{
			listeners = new List<GlobalListener>();
			globalEvents[eventName] = listeners;
		}
		// There is no duplicate check: the same owner and handler added twice are called twice per
		// broadcast. Unlike per-object events, different callback shapes may share a name here.
		listeners.Add(new GlobalListener { owner = owner, handler = handler });
	}

	private static void RemoveGlobal(GameObject owner, string eventName, Delegate handler)
	{
		List<GlobalListener> listeners;
		if (globalEvents.TryGetValue(eventName, out listeners))
		{
			// The owner is matched by reference, so even a destroyed owner's pair can be removed;
			// only the first matching pair goes.
			int index = listeners.FindIndex(l => ReferenceEquals(l.owner, owner) && l.handler.Equals(handler));
			if (index >= 0)
			{
				listeners.RemoveAt(index);
			}
		}
	}

	private static List<T> GetGlobal<T>(string eventName) where T : class
	{
		List<T> handlers = new List<T>();
		List<GlobalListener> listeners;
		if (globalEvents.TryGetValue(eventName, out listeners))
		{
			// UnityEngine.Object's == reports destroyed objects as null, so pairs of destroyed
			// owners are dropped here, at the next broadcast of their name rather than at
			// destruction.
			listeners.RemoveAll(l => l.owner == null);
			foreach (GlobalListener listener in listeners)
			{
				// Pairs of other callback shapes are skipped, not removed.
				T handler = listener.handler as T;
				if (handler != null)
				{
					handlers.Add(handler);
				}
			}
		}
		// Handlers are returned as a copy, so a handler that adds or removes global listeners
		// during a broadcast does not disturb the loop that calls them.
		return handlers;
	}

	public static void AddEventListener(this GameObject go, string eventName, Callback handler)
	{
		Add(go, eventName, handler);
	}

	public static void AddEventListener<T>(this GameObject go, string eventName, Callback<T> handler)
	{
		Add(go, eventName, handler);
	}

	public static void AddEventListener<T, U>(this GameObject go, string eventName, Callback<T, U> handler)
	{
		Add(go, eventName, handler);
	}

	public static void AddEventListener<T, U, V>(this GameObject go, string eventName, Callback<T, U, V> handler)
	{
		Add(go, eventName, handler);
	}

	public static void RemoveEventListener(this GameObject go, string eventName, Callback handler)
	{
		Remove(go, eventName, handler);
	}

	public static void RemoveEventListener<T>(this GameObject go, string eventName, Callback<T> handler)
	{
		Remove(go, eventName, handler);
	}

	public static void RemoveEventListener<T, U>(this GameObject go, string eventName, Callback<T, U> handler)
	{
		Remove(go, eventName, handler);
	}

	public static void RemoveEventListener<T, U, V>(this GameObject go, string eventName, Callback<T, U, V> handler)
	{
		Remove(go, eventName, handler);
	}

	/// <summary>
	/// With no listener or a mismatched shape this does nothing; an exception in one combined
	/// handler stops the later ones.
	/// </summary>
	public static void RaiseEvent(this GameObject go, string eventName)
	{
		Callback handler = Get<Callback>(go, eventName);
		if (handler != null)
		{
			handler();
		}
	}

	public static void RaiseEvent<T>(this GameObject go, string eventName, T arg1)
	{
		Callback<T> handler = Get<Callback<T>>(go, eventName);
		if (handler != null)
		{
			handler(arg1);
		}
	}

	public static void RaiseEvent<T, U>(this GameObject go, string eventName, T arg1, U arg2)
	{
		Callback<T, U> handler = Get<Callback<T, U>>(go, eventName);
		if (handler != null)
		{
			handler(arg1, arg2);
		}
	}

	public static void RaiseEvent<T, U, V>(this GameObject go, string eventName, T arg1, U arg2, V arg3)
	{
		Callback<T, U, V> handler = Get<Callback<T, U, V>>(go, eventName);
		if (handler != null)
		{
			handler(arg1, arg2, arg3);
		}
	}

	public static void AddGlobalEventListener(this GameObject owner, string eventName, Callback handler)
	{
		AddGlobal(owner, eventName, handler);
	}

	public static void AddGlobalEventListener<T>(this GameObject owner, string eventName, Callback<T> handler)
	{
		AddGlobal(owner, eventName, handler);
	}

	public static void AddGlobalEventListener<T, U>(this GameObject owner, string eventName, Callback<T, U> handler)
	{
		AddGlobal(owner, eventName, handler);
	}

	public static void AddGlobalEventListener<T, U, V>(this GameObject owner, string eventName, Callback<T, U, V> handler)
	{
		AddGlobal(owner, eventName, handler);
	}

	public static void RemoveGlobalEventListener(this GameObject owner, string eventName, Callback handler)
	{
		RemoveGlobal(owner, eventName, handler);
	}

	public static void RemoveGlobalEventListener<T>(this GameObject owner, string eventName, Callback<T> handler)
	{
		RemoveGlobal(owner, eventName, handler);
	}

	public static void RemoveGlobalEventListener<T, U>(this GameObject owner, string eventName, Callback<T, U> handler)
	{
		RemoveGlobal(owner, eventName, handler);
	}

	public static void RemoveGlobalEventListener<T, U, V>(this GameObject owner, string eventName, Callback<T, U, V> handler)
	{
		RemoveGlobal(owner, eventName, handler);
	}

	public static void BroadcastGlobal(this GameObject sender, string eventName)
	{
		// Every handler runs in registration order; an exception stops the remaining ones.
		foreach (Callback handler in GetGlobal<Callback>(eventName))
		{
			handler();
		}
	}

	public static void BroadcastGlobal<T>(this GameObject sender, string eventName, T arg1)
	{
		foreach (Callback<T> handler in GetGlobal<Callback<T>>(eventName))
		{
			handler(arg1);
		}
	}

	public static void BroadcastGlobal<T, U>(this GameObject sender, string eventName, T arg1, U arg2)
	{
		foreach (Callback<T, U> handler in GetGlobal<Callback<T, U>>(eventName))
		{
			handler(arg1, arg2);
		}
	}

	public static void BroadcastGlobal<T, U, V>(this GameObject sender, string eventName, T arg1, U arg2, V arg3)
	{
		foreach (Callback<T, U, V> handler in GetGlobal<Callback<T, U, V>>(eventName))
		{
			handler(arg1, arg2, arg3);
		}
	}
}
