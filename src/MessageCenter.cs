/*
 * Keeps, per instance, one multicast delegate per event name. Adding combines a handler onto it,
 * removing takes it off and drops the name when none is left, and broadcasting casts the delegate
 * to the requested callback shape before invoking it.
 */
using System;
using System.Collections.Generic;

// A messenger of its own (events by name, no or one argument), for the calls the native side sends.
// Broadcasting in REQUIRE_LISTENER mode with nobody listening throws.
public class MessageCenter
{
	private readonly Dictionary<string, Delegate> eventTable = new Dictionary<string, Delegate>();

	private void Add(string eventName, Delegate handler)
	{
		Delegate current;
		eventTable.TryGetValue(eventName, out current);
		// Combine with no current delegate returns the handler itself. A handler added twice runs
		// twice, and a handler of another callback shape under the same name makes Combine throw
		// ArgumentException.
		eventTable[eventName] = Delegate.Combine(current, handler);
	}

	private void Remove(string eventName, Delegate handler)
	{
		Delegate current;
		if (eventTable.TryGetValue(eventName, out current))
		{
			// Only the last occurrence of the handler is taken off; a handler never added leaves
			// the delegate unchanged.
			current = Delegate.Remove(current, handler);
			if (current == null)
			{
				eventTable.Remove(eventName);
			}
			else
			{
				eventTable[eventName] = current;
			}
		}
	}

	private bool Has(string eventName, Delegate handler)
	{
		Delegate current;
		return eventTable.TryGetValue(eventName, out current) && Array.IndexOf(current.GetInvocationList(), handler) >= 0;
	}

	private T Get<T>(string eventName, MessageMode mode) where T : class
	{
		Delegate current;
		eventTable.TryGetValue(eventName, out current);
		if (current == null && mode == MessageMode.REQUIRE_LISTENER)
		{
			throw new InvalidOperationException("Broadcasting message \"" + eventName + "\" but no listener found.");
		}
		// A delegate stored under another shape casts to null, so Broadcast then does nothing,
		// even in REQUIRE_LISTENER mode, which checks only for a missing name.
		return current as T;
	}

	public void AddListener(string eventName, Callback handler)
	{
		Add(eventName, handler);
	}

	public void AddListener<T>(string eventName, Callback<T> handler)
	{
		Add(eventName, handler);
	}

	public void RemoveListener(string eventName, Callback handler)
	{
		Remove(eventName, handler);
	}

	public void RemoveListener<T>(string eventName, Callback<T> handler)
	{
		Remove(eventName, handler);
	}

	public bool HasListener(string eventName, Callback handler)
	{
		return Has(eventName, handler);
	}

	public bool HasListener<T>(string eventName, Callback<T> handler)
	{
		return Has(eventName, handler);
	}

	public void Broadcast(string eventName, MessageMode mode = MessageMode.REQUIRE_LISTENER)
	{
		Callback handler = Get<Callback>(eventName, mode);
		if (handler != null)
		{
			handler();
		}
	}

	public void Broadcast<T>(string eventName, T arg1, MessageMode mode = MessageMode.REQUIRE_LISTENER)
	{
		Callback<T> handler = Get<Callback<T>>(eventName, mode);
		if (handler != null)
		{
			handler(arg1);
		}
	}
}
