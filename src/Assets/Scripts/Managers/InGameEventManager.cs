/*
 * Keeps one multicast delegate per event in a static dictionary. Subscribing adds to it,
 * unsubscribing removes one matching entry, and SendEvent calls all listeners with the argument. A
 * listener added twice is called twice.
 */
using System;
using System.Collections.Generic;

// Passes game events to whoever subscribed to them
public static class InGameEventManager
{
	private static Dictionary<InGameEvents, Action<object>> listeners = new Dictionary<InGameEvents, Action<object>>();

	public static void Subsribe(InGameEvents gameEvent, Action<object> listener)
	{
		Action<object> current;
		listeners.TryGetValue(gameEvent, out current);
		// A missing key leaves current null, and null + listener is just the listener.
		listeners[gameEvent] = current + listener;
	}

	public static void Unsubsribe(InGameEvents gameEvent, Action<object> listener)
	{
		Action<object> current;
		if (listeners.TryGetValue(gameEvent, out current))
		{
			listeners[gameEvent] = current - listener;
		}
	}

	public static void SendEvent(InGameEvents gameEvent, object arg = null)
	{
		Action<object> current;
		// After the last listener is removed, the stored value is null and is skipped.
		if (listeners.TryGetValue(gameEvent, out current) && current != null)
		{
			current(arg);
		}
	}
}
