// Stand-in for the Unity engine's coroutine runner: steps each coroutine's IEnumerator at the frame phase its yield asks for.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Runs each coroutine at once up to its first yield, keeping a stack of nested IEnumerators,
    /// then resumes it from Run in the frame phase and frame that its yield allows; a coroutine
    /// that throws is logged and stopped, as in Unity.
    /// </summary>
    internal static class CoroutineScheduler
    {
        private static readonly List<Coroutine> s_Running = new List<Coroutine>();

        internal enum Phase
        {
            FixedUpdate,
            Update,
            EndOfFrame
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if ((object)owner.gameObject == null || !owner.gameObject.activeInHierarchy || owner.m_Destroyed)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine(owner, routine, methodName);
            s_Running.Add(co);
            Step(co);
            return co;
        }

        private static void Step(Coroutine co)
        {
            co.m_Waiting = null;
            while (!co.m_Done)
            {
                IEnumerator top = co.m_Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(co);
                    return;
                }
                if (co.m_Done) return;
                if (!moved)
                {
                    co.m_Stack.Pop();
                    if (co.m_Stack.Count == 0)
                    {
                        Finish(co);
                        return;
                    }
                    continue;
                }
                object current = top.Current;
                if (current is Coroutine inner)
                {
                    if (inner.m_Done) continue;
                    Wait(co, inner);
                    return;
                }
                if (current is IEnumerator nested && !(current is CustomYieldInstruction))
                {
                    co.m_Stack.Push(nested);
                    continue;
                }
                Wait(co, current);
                return;
            }
        }

        private static void Wait(Coroutine co, object what)
        {
            co.m_Waiting = what;
            co.m_YieldFrame = Time.frameCount;
            if (what is WaitForSeconds wait) co.m_ResumeAt = Time.time + wait.m_Seconds;
        }

        private static void Finish(Coroutine co)
        {
            co.m_Done = true;
            s_Running.Remove(co);
        }

        private static bool Ready(Coroutine co, Phase phase)
        {
            object w = co.m_Waiting;
            if (w is WaitForEndOfFrame) return phase == Phase.EndOfFrame;
            if (w is WaitForFixedUpdate) return phase == Phase.FixedUpdate && Time.frameCount > co.m_YieldFrame;
            if (phase != Phase.Update || Time.frameCount <= co.m_YieldFrame) return false;
            if (w is WaitForSeconds) return Time.time >= co.m_ResumeAt;
            if (w is CustomYieldInstruction custom) return !custom.keepWaiting;
            if (w is Coroutine inner) return inner.m_Done;
            if (w is AsyncOperation op) return op.isDone;
            return true;
        }

        /// <summary>Resumes every coroutine whose yield is satisfied in this phase of the frame.</summary>
        internal static void Run(Phase phase)
        {
            foreach (Coroutine co in s_Running.ToArray())
            {
                if (co.m_Done || co.m_Owner.m_Destroyed) continue;
                bool ready;
                try
                {
                    ready = Ready(co, phase);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(co);
                    continue;
                }
                if (ready) Step(co);
            }
        }

        internal static void Stop(MonoBehaviour owner, Coroutine co)
        {
            if (co != null && co.m_Owner == (object)owner) Finish(co);
        }

        internal static void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine co in s_Running.ToArray())
            {
                if ((object)co.m_Owner == owner && co.m_Routine == routine) Finish(co);
            }
        }

        internal static void Stop(MonoBehaviour owner, string methodName)
        {
            foreach (Coroutine co in s_Running.ToArray())
            {
                if ((object)co.m_Owner == owner && co.m_MethodName == methodName) Finish(co);
            }
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine co in s_Running.ToArray())
            {
                if ((object)co.m_Owner == owner) Finish(co);
            }
        }

        internal static void Reset()
        {
            foreach (Coroutine co in s_Running.ToArray())
            {
                co.m_Done = true;
            }
            s_Running.Clear();
        }
    }
}
