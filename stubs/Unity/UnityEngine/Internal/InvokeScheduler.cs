// Stand-in for the Unity engine's Invoke/InvokeRepeating timers: calls a script method by name after game time passes.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps timed calls by owner and method name; Run calls each due one, drops one-shot entries,
    /// advances repeating ones by their interval and skips repeating calls for inactive or disabled
    /// owners.
    /// </summary>
    internal static class InvokeScheduler
    {
        private sealed class Entry
        {
            internal MonoBehaviour Owner;
            internal string Method;
            internal float Due;
            internal float Repeat;
            internal bool Cancelled;
        }

        private static readonly List<Entry> s_Entries = new List<Entry>();

        internal static void Add(MonoBehaviour owner, string method, float delay, float repeat)
        {
            if (ScriptMethods.Find(owner.GetType(), method, 0) == null)
            {
                Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + method + " couldn't be called.");
                return;
            }
            s_Entries.Add(new Entry { Owner = owner, Method = method, Due = Time.time + delay, Repeat = repeat });
        }

        internal static void CancelAll(MonoBehaviour owner, string method)
        {
            foreach (Entry e in s_Entries.ToArray())
            {
                if ((object)e.Owner == owner && (method == null || e.Method == method))
                {
                    e.Cancelled = true;
                    s_Entries.Remove(e);
                }
            }
        }

        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            foreach (Entry e in s_Entries)
            {
                if ((object)e.Owner == owner && (method == null || e.Method == method)) return true;
            }
            return false;
        }

        internal static void Run()
        {
            foreach (Entry e in s_Entries.ToArray())
            {
                if (e.Cancelled || e.Due > Time.time) continue;
                if (e.Owner.m_Destroyed)
                {
                    s_Entries.Remove(e);
                    continue;
                }
                if (e.Repeat > 0f) e.Due += e.Repeat;
                else s_Entries.Remove(e);
                if (e.Owner.isActiveAndEnabled || e.Repeat <= 0f) ScriptMethods.Call(e.Owner, e.Method);
            }
        }

        internal static void Reset()
        {
            s_Entries.Clear();
        }
    }
}
