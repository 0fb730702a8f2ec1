// Stand-in for Unity's UnityEngine.Events (UnityEvent, UnityEvent<T0>, UnityEvent<T0,T1>, UnityAction):
// plain listener lists that call back in the order they were added.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public abstract class UnityEventBase
    {
        public abstract void RemoveAllListeners();
    }

    public class UnityEvent : UnityEventBase
    {
        private List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveListener(UnityAction call) { listeners.Remove(call); }
        public override void RemoveAllListeners() { listeners.Clear(); }

        public void Invoke()
        {
            // A copy, so a listener may add or remove listeners while the event runs.
            UnityAction[] calls = listeners.ToArray();
            for (int i = 0; i < calls.Length; i++)
                calls[i]();
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        private List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { listeners.Remove(call); }
        public override void RemoveAllListeners() { listeners.Clear(); }

        public void Invoke(T0 arg0)
        {
            UnityAction<T0>[] calls = listeners.ToArray();
            for (int i = 0; i < calls.Length; i++)
                calls[i](arg0);
        }
    }

    public class UnityEvent<T0, T1> : UnityEventBase
    {
        private List<UnityAction<T0, T1>> listeners = new List<UnityAction<T0, T1>>();

        public void AddListener(UnityAction<T0, T1> call) { listeners.Add(call); }
        public void RemoveListener(UnityAction<T0, T1> call) { listeners.Remove(call); }
        public override void RemoveAllListeners() { listeners.Clear(); }

        public void Invoke(T0 arg0, T1 arg1)
        {
            UnityAction<T0, T1>[] calls = listeners.ToArray();
            for (int i = 0; i < calls.Length; i++)
                calls[i](arg0, arg1);
        }
    }
}
