// Stand-in for UnityEngine.MonoBehaviour (Unity engine): script lifecycle (Awake/OnEnable/Start/OnDisable), coroutines and Invoke.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken;
        internal bool m_EnableCalled;
        internal bool m_Started;
        internal bool m_StartQueued;

        public bool useGUILayout { get; set; } = true;

        internal void Activate()
        {
            if (m_Destroyed) return;
            if (!m_Awoken)
            {
                m_Awoken = true;
                ScriptMethods.Call(this, "Awake");
                if (m_Destroyed || (object)gameObject == null || !gameObject.activeInHierarchy) return;
            }
            if (m_Enabled) EnableNow();
        }

        private void EnableNow()
        {
            if (m_EnableCalled) return;
            m_EnableCalled = true;
            ScriptMethods.Call(this, "OnEnable");
            if (!m_Started && !m_StartQueued && !m_Destroyed)
            {
                m_StartQueued = true;
                EngineState.PendingStart.Add(this);
            }
        }

        internal void Deactivate()
        {
            if (!m_EnableCalled) return;
            m_EnableCalled = false;
            ScriptMethods.Call(this, "OnDisable");
        }

        internal override void OnEnabledChanged()
        {
            if ((object)gameObject == null || !gameObject.activeInHierarchy || m_Destroyed) return;
            if (m_Enabled)
            {
                if (!m_Awoken) Activate();
                else EnableNow();
            }
            else
            {
                Deactivate();
            }
        }

        internal void RunStart()
        {
            m_StartQueued = false;
            if (m_Started || m_Destroyed || !isActiveAndEnabled) return;
            m_Started = true;
            ScriptMethods.Call(this, "Start");
        }

        internal bool CanUpdate => m_Started && m_EnableCalled && !m_Destroyed;

        public Coroutine StartCoroutine(IEnumerator routine) => CoroutineScheduler.Start(this, routine, null);

        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);

        public Coroutine StartCoroutine(string methodName, object value)
        {
            System.Reflection.MethodInfo m = ScriptMethods.Find(GetType(), methodName, value == null ? 0 : 1);
            if (m == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            object[] args = m.GetParameters().Length == 0 ? null : new[] { value };
            IEnumerator routine = m.Invoke(this, args) as IEnumerator;
            return routine == null ? null : CoroutineScheduler.Start(this, routine, methodName);
        }

        public void StopCoroutine(IEnumerator routine) => CoroutineScheduler.Stop(this, routine);

        public void StopCoroutine(Coroutine routine) => CoroutineScheduler.Stop(this, routine);

        public void StopCoroutine(string methodName) => CoroutineScheduler.Stop(this, methodName);

        public void StopAllCoroutines() => CoroutineScheduler.StopAll(this);

        public void Invoke(string methodName, float time) => InvokeScheduler.Add(this, methodName, time, -1f);

        public void InvokeRepeating(string methodName, float time, float repeatRate) => InvokeScheduler.Add(this, methodName, time, repeatRate);

        public void CancelInvoke() => InvokeScheduler.CancelAll(this, null);

        public void CancelInvoke(string methodName) => InvokeScheduler.CancelAll(this, methodName);

        public bool IsInvoking() => InvokeScheduler.IsInvoking(this, null);

        public bool IsInvoking(string methodName) => InvokeScheduler.IsInvoking(this, methodName);

        public static void print(object message) => Debug.Log(message);
    }
}
