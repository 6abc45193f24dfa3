// Stand-in for Stan's Assets' event dispatcher (UnionAssets.FLE) and its singleton base
// (SA_Singleton). The native side's answers (billing, camera, push) are dispatched on a later
// frame, as a device sends them back to the game.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnionAssets.FLE
{
	public delegate void EventHandlerFunction();
	public delegate void DataEventHandlerFunction(CEvent e);

	public class CEvent
	{
		public string name;
		public object data;
		public object dispatcher;

		public CEvent(string name, object data, object dispatcher)
		{
			this.name = name;
			this.data = data;
			this.dispatcher = dispatcher;
		}
	}

	public class EventDispatcher : MonoBehaviour
	{
		readonly Dictionary<string, List<Delegate>> listeners = new Dictionary<string, List<Delegate>>();
		readonly List<CEvent> pending = new List<CEvent>();

		public void addEventListener(string eventName, EventHandlerFunction handler)
		{
			Add(eventName, handler);
		}

		public void addEventListener(string eventName, DataEventHandlerFunction handler)
		{
			Add(eventName, handler);
		}

		void Add(string eventName, Delegate handler)
		{
			List<Delegate> list;
			if (!listeners.TryGetValue(eventName, out list))
				listeners[eventName] = list = new List<Delegate>();
			list.Add(handler);
		}

		public void removeEventListener(string eventName, DataEventHandlerFunction handler)
		{
			List<Delegate> list;
			if (listeners.TryGetValue(eventName, out list))
				list.Remove(handler);
		}

		public void clearEvents()
		{
			listeners.Clear();
		}

		/// <summary>Queues an event; it reaches the listeners on the next frame.</summary>
		protected void dispatchLater(string eventName, object data = null)
		{
			pending.Add(new CEvent(eventName, data, this));
		}

		public void dispatch(string eventName, object data = null)
		{
			List<Delegate> list;
			if (!listeners.TryGetValue(eventName, out list))
				return;
			var e = new CEvent(eventName, data, this);
			foreach (var d in list.ToArray())
			{
				if (d is DataEventHandlerFunction f)
					f(e);
				else
					((EventHandlerFunction)d)();
			}
		}

		void Update()
		{
			if (pending.Count == 0)
				return;
			var now = pending.ToArray();
			pending.Clear();
			foreach (var e in now)
				dispatch(e.name, e.data);
		}
	}
}

public abstract class SA_Singleton<T> : UnionAssets.FLE.EventDispatcher where T : MonoBehaviour
{
	static T _instance;

	public static T instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new GameObject(typeof(T).Name).AddComponent<T>();
				DontDestroyOnLoad(_instance.gameObject);
			}
			return _instance;
		}
	}
}
