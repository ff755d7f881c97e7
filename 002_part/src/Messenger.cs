/*
 * Routes named messages from senders to handlers that game objects registered. Each Messenger
 * class keeps its own static MessengerTable, and a static field of a generic class exists once per
 * closed type, so Messenger<int> and Messenger<float> never share listeners. AddListener and
 * RemoveListener edit the table. A broadcast walks MessengerTable.Handlers, which drops listeners
 * of destroyed owners and yields handlers from a snapshot, then calls each one with the same ref
 * arguments.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Messages between scripts. Listeners are kept per owner object and message name, many per pair.
/// Broadcast reaches only the target object's listeners; BroadcastToAllListeners reaches every
/// listener of the name and says whether any ran. Arguments go by ref, so listeners answer
/// through them in turn. Each set of argument types has its own table, so the same name with
/// other types is another message.
/// </summary>
public class MessengerTable
{
	/// <summary>
	/// One registration. Adding the same owner and handler twice makes two entries, and each entry
	/// is called once per broadcast.
	/// </summary>
	class Listener
	{
		public GameObject m_Owner;
		public Delegate m_Handler;
	}

	/// <summary>
	/// A list stays in the dictionary once made, even after Remove or pruning empties it; a null
	/// Name throws from the dictionary lookup.
	/// </summary>
	Dictionary<string, List<Listener>> m_Listeners = new Dictionary<string, List<Listener>>();

	public void Add(GameObject Owner, string Name, Delegate Handler)
	{
		List<Listener> list;
		if (!m_Listeners.TryGetValue(Name, out list))
		{
			list = new List<Listener>();
			m_Listeners[Name] = list;
		}
		list.Add(new Listener { m_Owner = Owner, m_Handler = Handler });
	}

	/// <summary>
	/// Removes one registration of the owner with an equal delegate.
	/// </summary>
	public void Remove(GameObject Owner, string Name, Delegate Handler)
	{
		List<Listener> list;
		if (!m_Listeners.TryGetValue(Name, out list))
			return;
		// The owner is matched by reference and the handler by Delegate.Equals, so a new delegate
		// made from the same method on the same instance matches the one added. Only the first
		// match goes, so two Adds need two Removes.
		int Index = list.FindIndex(l => ReferenceEquals(l.m_Owner, Owner) && l.m_Handler.Equals(Handler));
		if (Index >= 0)
			list.RemoveAt(Index);
	}

	/// <summary>
	/// The handlers to call, in the order they were added: the target's, or everyone's when the
	/// target is null. Listeners of destroyed objects are dropped. A handler removed while the
	/// broadcast runs is not called.
	/// </summary>
	public IEnumerable<Delegate> Handlers(string Name, GameObject Target, bool All)
	{
		// Handlers is an iterator, so none of this runs until the caller's foreach starts; pruning
		// therefore happens at broadcast time, not when Handlers is called.
		List<Listener> list;
		if (!m_Listeners.TryGetValue(Name, out list))
			yield break;
		// UnityEngine's == reports a destroyed object as null, so these entries go. A listener
		// added with a null owner goes too, which means a targeted Broadcast to a null target
		// reaches no one.
		list.RemoveAll(l => l.m_Owner == null);
		// Looping over a copy lets a handler add or remove listeners mid-broadcast. A listener
		// added now waits for the next broadcast, and the Contains check skips one already
		// removed: if A removes B before B's turn, B is not called.
		foreach (Listener l in list.ToArray())
		{
			// Checking the owner again skips an owner that reads as destroyed by the time its turn
			// comes.
			if ((All || ReferenceEquals(l.m_Owner, Target)) && list.Contains(l) && l.m_Owner != null)
				yield return l.m_Handler;
		}
	}
}

public static class Messenger
{
	static MessengerTable s_Table = new MessengerTable();

	public static void AddListener(GameObject Owner, string Name, Callback Handler) { s_Table.Add(Owner, Name, Handler); }
	public static void RemoveListener(GameObject Owner, string Name, Callback Handler) { s_Table.Remove(Owner, Name, Handler); }

	public static void Broadcast(GameObject Target, string Name)
	{
		// The cast in foreach holds because this class only ever adds Callback handlers to its
		// table.
		foreach (Callback Handler in s_Table.Handlers(Name, Target, false))
			Handler();
	}

	public static bool BroadcastToAllListeners(string Name)
	{
		bool Heard = false;
		foreach (Callback Handler in s_Table.Handlers(Name, null, true))
		{
			Handler();
			// Heard is set after the call, so a handler that throws ends the broadcast with that
			// exception and no result.
			Heard = true;
		}
		return Heard;
	}
}

public static class Messenger<T1>
{
	static MessengerTable s_Table = new MessengerTable();

	public static void AddListener(GameObject Owner, string Name, Callback<T1> Handler) { s_Table.Add(Owner, Name, Handler); }
	public static void RemoveListener(GameObject Owner, string Name, Callback<T1> Handler) { s_Table.Remove(Owner, Name, Handler); }

	/// <summary>
	/// Every handler gets the same Arg1 by ref, so a later handler sees what an earlier one wrote.
	/// </summary>
	public static void Broadcast(GameObject Target, string Name, ref T1 Arg1)
	{
		foreach (Callback<T1> Handler in s_Table.Handlers(Name, Target, false))
			Handler(ref Arg1);
	}

	/// <summary>
	/// With no listener this returns false and Arg1 keeps the sender's value: PlayerHolds starts
	/// Count at 0, so nobody answering gives false.
	/// </summary>
	public static bool BroadcastToAllListeners(string Name, ref T1 Arg1)
	{
		bool Heard = false;
		foreach (Callback<T1> Handler in s_Table.Handlers(Name, null, true))
		{
			Handler(ref Arg1);
			Heard = true;
		}
		return Heard;
	}
}

public static class Messenger<T1, T2>
{
	static MessengerTable s_Table = new MessengerTable();

	public static void AddListener(GameObject Owner, string Name, Callback<T1, T2> Handler) { s_Table.Add(Owner, Name, Handler); }
	public static void RemoveListener(GameObject Owner, string Name, Callback<T1, T2> Handler) { s_Table.Remove(Owner, Name, Handler); }

	public static void Broadcast(GameObject Target, string Name, ref T1 Arg1, ref T2 Arg2)
	{
		foreach (Callback<T1, T2> Handler in s_Table.Handlers(Name, Target, false))
			Handler(ref Arg1, ref Arg2);
	}

	public static bool BroadcastToAllListeners(string Name, ref T1 Arg1, ref T2 Arg2)
	{
		bool Heard = false;
		foreach (Callback<T1, T2> Handler in s_Table.Handlers(Name, null, true))
		{
			Handler(ref Arg1, ref Arg2);
			Heard = true;
		}
		return Heard;
	}
}

public static class Messenger<T1, T2, T3>
{
	static MessengerTable s_Table = new MessengerTable();

	public static void AddListener(GameObject Owner, string Name, Callback<T1, T2, T3> Handler) { s_Table.Add(Owner, Name, Handler); }
	public static void RemoveListener(GameObject Owner, string Name, Callback<T1, T2, T3> Handler) { s_Table.Remove(Owner, Name, Handler); }

	/// <summary>
	/// This class and the five-argument one offer only the broadcast to every listener.
	/// </summary>
	public static bool BroadcastToAllListeners(string Name, ref T1 Arg1, ref T2 Arg2, ref T3 Arg3)
	{
		bool Heard = false;
		foreach (Callback<T1, T2, T3> Handler in s_Table.Handlers(Name, null, true))
		{
			Handler(ref Arg1, ref Arg2, ref Arg3);
			Heard = true;
		}
		return Heard;
	}
}

public static class Messenger<T1, T2, T3, T4>
{
	static MessengerTable s_Table = new MessengerTable();

	public static void AddListener(GameObject Owner, string Name, Callback<T1, T2, T3, T4> Handler) { s_Table.Add(Owner, Name, Handler); }
	public static void RemoveListener(GameObject Owner, string Name, Callback<T1, T2, T3, T4> Handler) { s_Table.Remove(Owner, Name, Handler); }

	public static void Broadcast(GameObject Target, string Name, ref T1 Arg1, ref T2 Arg2, ref T3 Arg3, ref T4 Arg4)
	{
		foreach (Callback<T1, T2, T3, T4> Handler in s_Table.Handlers(Name, Target, false))
			Handler(ref Arg1, ref Arg2, ref Arg3, ref Arg4);
	}

	public static bool BroadcastToAllListeners(string Name, ref T1 Arg1, ref T2 Arg2, ref T3 Arg3, ref T4 Arg4)
	{
		bool Heard = false;
		foreach (Callback<T1, T2, T3, T4> Handler in s_Table.Handlers(Name, null, true))
		{
			Handler(ref Arg1, ref Arg2, ref Arg3, ref Arg4);
			Heard = true;
		}
		return Heard;
	}
}

public static class Messenger<T1, T2, T3, T4, T5>
{
	static MessengerTable s_Table = new MessengerTable();

	public static void AddListener(GameObject Owner, string Name, Callback<T1, T2, T3, T4, T5> Handler) { s_Table.Add(Owner, Name, Handler); }
	public static void RemoveListener(GameObject Owner, string Name, Callback<T1, T2, T3, T4, T5> Handler) { s_Table.Remove(Owner, Name, Handler); }

	/// <summary>
	/// Same pattern as the smaller classes: each handler is called in order of adding, and all
	/// share the five ref arguments.
	/// </summary>
	public static bool BroadcastToAllListeners(string Name, ref T1 Arg1, ref T2 Arg2, ref T3 Arg3, ref T4 Arg4, ref T5 Arg5)
	{
		bool Heard = false;
		foreach (Callback<T1, T2, T3, T4, T5> Handler in s_Table.Handlers(Name, null, true))
		{
			Handler(ref Arg1, ref Arg2, ref Arg3, ref Arg4, ref Arg5);
			Heard = true;
		}
		return Heard;
	}
}
