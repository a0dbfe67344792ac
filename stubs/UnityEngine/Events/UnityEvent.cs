// Stand-in for Unity's UnityEngine.Events (not the real engine): UnityEvent and UnityEvent<T0> with runtime listeners
// (AddListener/RemoveListener/Invoke) and the UnityAction delegates. Inspector-made (persistent) listeners do not exist here.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public abstract class UnityEventBase
    {
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        [NonSerialized] private List<UnityAction> listeners;

        public void AddListener(UnityAction call)
        {
            if (listeners == null)
            {
                listeners = new List<UnityAction>();
            }
            listeners.Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            if (listeners != null)
            {
                listeners.RemoveAll(l => l == call);
            }
        }

        /// <summary>Calls the listeners present when it starts, in the order they were added.</summary>
        public void Invoke()
        {
            if (listeners == null)
            {
                return;
            }
            foreach (UnityAction listener in listeners.ToArray())
            {
                listener();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        [NonSerialized] private List<UnityAction<T0>> listeners;

        public void AddListener(UnityAction<T0> call)
        {
            if (listeners == null)
            {
                listeners = new List<UnityAction<T0>>();
            }
            listeners.Add(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            if (listeners != null)
            {
                listeners.RemoveAll(l => l == call);
            }
        }

        /// <summary>Calls the listeners present when it starts, in the order they were added.</summary>
        public void Invoke(T0 arg0)
        {
            if (listeners == null)
            {
                return;
            }
            foreach (UnityAction<T0> listener in listeners.ToArray())
            {
                listener(arg0);
            }
        }
    }
}
