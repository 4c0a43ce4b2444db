// Stand-in for Unity's UnityEvent family: runtime listeners, and persistent ones the host adds in the scene's place.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        readonly List<Delegate> persistent = new List<Delegate>();
        readonly List<Delegate> runtime = new List<Delegate>();

        public int GetPersistentEventCount() => persistent.Count;

        protected void AddPersistent(Delegate call) => persistent.Add(call);
        protected void AddRuntime(Delegate call) => runtime.Add(call);
        protected void RemoveRuntime(Delegate call) => runtime.RemoveAll(d => d.Equals(call));

        // As in Unity, persistent listeners run first, then runtime ones; a listener added or removed during the call
        // counts from the next call.
        protected List<Delegate> Calls()
        {
            var calls = new List<Delegate>(persistent);
            calls.AddRange(runtime);
            return calls;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => AddRuntime(call);
        public void RemoveListener(UnityAction call) => RemoveRuntime(call);

        // For the host: wires a listener as the scene file would (counted by GetPersistentEventCount).
        public void AddPersistentListener(UnityAction call) => AddPersistent(call);

        public void Invoke()
        {
            foreach (UnityAction call in Calls()) call();
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        // For the host: wires a listener as the scene file would (counted by GetPersistentEventCount).
        public void AddPersistentListener(UnityAction<T0> call) => AddPersistent(call);

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in Calls()) call(arg0);
        }
    }
}
