// Replacement for the community event messenger: named broadcasts delivered to typed listeners.
using System;
using System.Collections.Generic;

namespace UnifyPackage
{
	public delegate void Callback();
	public delegate void Callback<T>(T arg1);

	public static class Messenger
	{
		static readonly Dictionary<string, Delegate> table = new Dictionary<string, Delegate>();

		public static void AddListener(string eventType, Callback handler) => Add(eventType, handler);
		public static void AddListener<T>(string eventType, Callback<T> handler) => Add(eventType, handler);

		public static void RemoveListener(string eventType, Callback handler)
		{
			if (!table.TryGetValue(eventType, out var d) || d.GetType() != typeof(Callback)) return;
			var rest = Delegate.Remove(d, handler);
			if (rest == null) table.Remove(eventType);
			else table[eventType] = rest;
		}

		public static void Broadcast(string eventType)
		{
			if (Listeners(eventType, typeof(Callback)) is Callback c) c();
		}

		public static void Broadcast<T>(string eventType, T arg1)
		{
			if (Listeners(eventType, typeof(Callback<T>)) is Callback<T> c) c(arg1);
		}

		// Drops every listener; called by the scripts on each level load.
		public static void Cleanup() => table.Clear();

		static void Add(string eventType, Delegate handler)
		{
			if (handler == null) return;
			if (table.TryGetValue(eventType, out var d))
			{
				if (d.GetType() != handler.GetType())
					throw new InvalidOperationException($"Messenger: cannot add a listener of type {Describe(handler.GetType())} to \"{eventType}\", " +
						$"whose listeners are of type {Describe(d.GetType())}.");
				table[eventType] = Delegate.Combine(d, handler);
			}
			else table[eventType] = handler;
		}

		// The combined delegate is immutable, so listeners added or removed during the broadcast do not disturb it.
		static Delegate Listeners(string eventType, Type expected)
		{
			if (!table.TryGetValue(eventType, out var d)) return null;
			if (d.GetType() != expected)
				throw new InvalidOperationException($"Messenger: broadcast of \"{eventType}\" with signature {Describe(expected)}, " +
					$"but its listeners are of type {Describe(d.GetType())}.");
			return d;
		}

		static string Describe(Type t) =>
			t.IsGenericType ? $"Callback<{string.Join(", ", Array.ConvertAll(t.GetGenericArguments(), a => a.Name))}>" : t.Name;
	}
}
