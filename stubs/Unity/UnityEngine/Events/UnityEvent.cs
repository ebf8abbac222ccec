// Stand-in for UnityEngine.Events.UnityEvent (Unity engine): a list of listeners called in order by Invoke.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    [Serializable]
    public abstract class UnityEventBase
    {
        internal abstract int ListenerCount { get; }

        public abstract void RemoveAllListeners();

        /// <summary>
        /// Always 0, and Invoke calls only listeners added in code. Unity counts and invokes
        /// listeners set up in the inspector too.
        /// </summary>
        public int GetPersistentEventCount() => 0;
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        [NonSerialized]
        private List<UnityAction> m_Listeners = new List<UnityAction>();

        internal override int ListenerCount => Listeners.Count;

        private List<UnityAction> Listeners => m_Listeners ?? (m_Listeners = new List<UnityAction>());

        public void AddListener(UnityAction call) => Listeners.Add(call);

        public void RemoveListener(UnityAction call) => Listeners.Remove(call);

        public override void RemoveAllListeners() => Listeners.Clear();

        public void Invoke()
        {
            foreach (UnityAction call in Listeners.ToArray())
            {
                call();
            }
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        [NonSerialized]
        private List<UnityAction<T0>> m_Listeners = new List<UnityAction<T0>>();

        internal override int ListenerCount => Listeners.Count;

        private List<UnityAction<T0>> Listeners => m_Listeners ?? (m_Listeners = new List<UnityAction<T0>>());

        public void AddListener(UnityAction<T0> call) => Listeners.Add(call);

        public void RemoveListener(UnityAction<T0> call) => Listeners.Remove(call);

        public override void RemoveAllListeners() => Listeners.Clear();

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in Listeners.ToArray())
            {
                call(arg0);
            }
        }
    }
}
