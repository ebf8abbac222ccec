// Stand-in for the Unity engine's native scene bookkeeping: the live objects, start queue and destroy queue.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Tracks live game objects and behaviours and queues timed destroys, which FlushDestroys
    /// carries out once game time reaches them. Teardown deactivates an active subtree, then
    /// destroys each object's components, calling OnDestroy on awoken scripts, and detaches the
    /// object from its parent.
    /// </summary>
    internal static class EngineState
    {
        internal static readonly List<GameObject> GameObjects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
        internal static readonly List<MonoBehaviour> PendingStart = new List<MonoBehaviour>();
        private static readonly List<KeyValuePair<Object, float>> s_PendingDestroy = new List<KeyValuePair<Object, float>>();

        internal static void Register(GameObject go)
        {
            GameObjects.Add(go);
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            if (obj.m_Destroyed) return;
            s_PendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + Math.Max(0f, delay)));
        }

        internal static void FlushDestroys(bool all)
        {
            List<KeyValuePair<Object, float>> due = new List<KeyValuePair<Object, float>>();
            for (int i = s_PendingDestroy.Count - 1; i >= 0; i--)
            {
                KeyValuePair<Object, float> entry = s_PendingDestroy[i];
                if (all || entry.Value <= Time.time)
                {
                    due.Insert(0, entry);
                    s_PendingDestroy.RemoveAt(i);
                }
            }
            foreach (KeyValuePair<Object, float> entry in due)
            {
                DestroyNow(entry.Key);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if ((object)obj == null || obj.m_Destroyed) return;
            if (obj is GameObject go)
            {
                DestroyGameObject(go);
            }
            else if (obj is Transform t)
            {
                Debug.LogError("Destroying the transform component is not permitted; destroy the game object instead.");
            }
            else if (obj is Component c)
            {
                DestroyComponent(c, true);
            }
            else
            {
                obj.m_Destroyed = true;
            }
        }

        private static void DestroyGameObject(GameObject go)
        {
            List<GameObject> subtree = new List<GameObject>();
            CollectSubtree(go, subtree);
            bool wasActive = go.activeInHierarchy;
            if (wasActive)
            {
                for (int i = subtree.Count - 1; i >= 0; i--)
                {
                    if (subtree[i].activeInHierarchy) subtree[i].DeactivateComponents();
                }
            }
            for (int i = subtree.Count - 1; i >= 0; i--)
            {
                GameObject g = subtree[i];
                foreach (Component c in g.m_Components.ToArray())
                {
                    DestroyComponent(c, false);
                }
                g.m_Destroyed = true;
                GameObjects.Remove(g);
            }
            Transform parent = go.transform.m_Parent;
            if ((object)parent != null) parent.m_Children.Remove(go.transform);
            go.transform.m_Parent = null;
        }

        private static void CollectSubtree(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (Transform child in go.transform.m_Children)
            {
                CollectSubtree(child.gameObject, into);
            }
        }

        private static void DestroyComponent(Component c, bool removeFromObject)
        {
            if (c.m_Destroyed) return;
            if (c is MonoBehaviour mb)
            {
                mb.Deactivate();
                CoroutineScheduler.StopAll(mb);
                InvokeScheduler.CancelAll(mb, null);
                if (mb.m_Awoken) ScriptMethods.Call(mb, "OnDestroy");
                Behaviours.Remove(mb);
                PendingStart.Remove(mb);
            }
            c.m_Destroyed = true;
            if (removeFromObject && (object)c.m_GameObject != null) c.m_GameObject.m_Components.Remove(c);
        }

        internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
        {
            if (type == typeof(GameObject) || type == typeof(Object))
            {
                foreach (GameObject go in GameObjects.ToArray())
                {
                    if (!go.m_Destroyed && (includeInactive || go.activeInHierarchy)) yield return go;
                }
                if (type == typeof(GameObject)) yield break;
            }
            foreach (GameObject go in GameObjects.ToArray())
            {
                if (go.m_Destroyed || (!includeInactive && !go.activeInHierarchy)) continue;
                foreach (Component c in go.m_Components.ToArray())
                {
                    if (!c.m_Destroyed && type.IsInstanceOfType(c)) yield return c;
                }
            }
        }

        internal static void Reset()
        {
            foreach (GameObject go in GameObjects.ToArray())
            {
                if (!go.m_Destroyed && (object)go.transform.m_Parent == null)
                {
                    try
                    {
                        DestroyGameObject(go);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
            GameObjects.Clear();
            Behaviours.Clear();
            PendingStart.Clear();
            s_PendingDestroy.Clear();
        }
    }
}
