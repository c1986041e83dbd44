/*
 * The three generic classes are thin fronts that pass their typed callbacks to the non-generic
 * class's internal helpers, so every add, remove and lookup goes through its static table. A
 * broadcast casts the stored delegate to the shape its class implies.
 */
using System;
using System.Collections.Generic;

// Global events by name, with zero to three arguments. All arities share one table, so a name is
// bound to one callback shape. Broadcasting in REQUIRE_LISTENER mode (the default) with nobody
// listening throws.
public static class Messenger
{
	/// <summary>
	/// Static and shared for the whole process, so listeners stay until removed; nothing clears
	/// them when their objects go away.
	/// </summary>
	internal static readonly Dictionary<string, Delegate> eventTable = new Dictionary<string, Delegate>();

	internal static void Add(string eventType, Delegate listener)
	{
		Delegate current;
		eventTable.TryGetValue(eventType, out current);
		// Adding a handler of a different shape under an existing name makes Delegate.Combine
		// throw ArgumentException; adding the same handler twice makes it run twice.
		eventTable[eventType] = Delegate.Combine(current, listener);
	}

	internal static void Remove(string eventType, Delegate listener)
	{
		Delegate current;
		if (eventTable.TryGetValue(eventType, out current))
		{
			current = Delegate.Remove(current, listener);
			if (current == null)
			{
				// Removing the name instead of storing null keeps Has from calling
				// GetInvocationList on null.
				eventTable.Remove(eventType);
			}
			else
			{
				eventTable[eventType] = current;
			}
		}
	}

	internal static bool Has(string eventType, Delegate listener)
	{
		Delegate current;
		return eventTable.TryGetValue(eventType, out current) && Array.IndexOf(current.GetInvocationList(), listener) >= 0;
	}

	internal static T Get<T>(string eventType, MessengerMode mode) where T : class
	{
		Delegate current;
		eventTable.TryGetValue(eventType, out current);
		// Only a missing name throws, and only in REQUIRE_LISTENER mode; in any other mode the
		// result is null and the broadcast is skipped.
		if (current == null && mode == MessengerMode.REQUIRE_LISTENER)
		{
			throw new InvalidOperationException("Broadcasting message \"" + eventType + "\" but no listener found.");
		}
		// A name bound to another shape casts to null. For example, Messenger<int>.Broadcast on a
		// name registered through Messenger.AddListener calls nothing and does not throw.
		return current as T;
	}

	public static void AddListener(string eventType, Callback handler)
	{
		Add(eventType, handler);
	}

	public static void RemoveListener(string eventType, Callback handler)
	{
		Remove(eventType, handler);
	}

	public static bool HasListener(string eventType, Callback handler)
	{
		return Has(eventType, handler);
	}

	public static void Broadcast(string eventType, MessengerMode mode = MessengerMode.REQUIRE_LISTENER)
	{
		Callback callback = Get<Callback>(eventType, mode);
		if (callback != null)
		{
			callback();
		}
	}
}

/// <summary>
/// Typed front for one-argument events; its generic parameter only picks the callback shape and
/// shares the one table.
/// </summary>
public static class Messenger<T>
{
	public static void AddListener(string eventType, Callback<T> handler)
	{
		Messenger.Add(eventType, handler);
	}

	public static void RemoveListener(string eventType, Callback<T> handler)
	{
		Messenger.Remove(eventType, handler);
	}

	public static bool HasListener(string eventType, Callback<T> handler)
	{
		return Messenger.Has(eventType, handler);
	}

	public static void Broadcast(string eventType, T arg1, MessengerMode mode = MessengerMode.REQUIRE_LISTENER)
	{
		Callback<T> callback = Messenger.Get<Callback<T>>(eventType, mode);
		if (callback != null)
		{
			callback(arg1);
		}
	}
}

public static class Messenger<T, U>
{
	public static void AddListener(string eventType, Callback<T, U> handler)
	{
		Messenger.Add(eventType, handler);
	}

	public static void RemoveListener(string eventType, Callback<T, U> handler)
	{
		Messenger.Remove(eventType, handler);
	}

	public static void Broadcast(string eventType, T arg1, U arg2, MessengerMode mode = MessengerMode.REQUIRE_LISTENER)
	{
		Callback<T, U> callback = Messenger.Get<Callback<T, U>>(eventType, mode);
		if (callback != null)
		{
			callback(arg1, arg2);
		}
	}
}

public static class Messenger<T, U, V>
{
	public static void AddListener(string eventType, Callback<T, U, V> handler)
	{
		Messenger.Add(eventType, handler);
	}

	public static void RemoveListener(string eventType, Callback<T, U, V> handler)
	{
		Messenger.Remove(eventType, handler);
	}

	public static void Broadcast(string eventType, T arg1, U arg2, V arg3, MessengerMode mode = MessengerMode.REQUIRE_LISTENER)
	{
		Callback<T, U, V> callback = Messenger.Get<Callback<T, U, V>>(eventType, mode);
		if (callback != null)
		{
			callback(arg1, arg2, arg3);
		}
	}
}
