// Stands in for the Unity engine's UnityEngine.Events: UnityAction delegates and UnityEvent, a
// list of listeners that Invoke calls in the order they were added. Runtime listeners only (the
// scene's persistent wiring is not written), so a copy made by Instantiate starts with none.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized] List<Delegate> listeners;

        protected void Add(Delegate call)
        {
            if (listeners == null) listeners = new List<Delegate>();
            if (call != null) listeners.Add(call);
        }

        protected Delegate[] Calls() { return listeners == null ? new Delegate[0] : listeners.ToArray(); }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Add(call); }
        public void Invoke() { foreach (UnityAction call in Calls()) call(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Add(call); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> call in Calls()) call(arg0); }
    }
}
