// Stand-in for the Unity engine's message dispatch: finds and calls script methods (Awake, Update, SendMessage...) by name.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class ScriptMethods
    {
        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly Dictionary<(Type, string, int), MethodInfo> s_Cache = new Dictionary<(Type, string, int), MethodInfo>();

        /// <summary>Finds an instance method by name on the type or its bases, preferring one whose parameters fit the arguments.</summary>
        internal static MethodInfo Find(Type type, string name, int argCount)
        {
            (Type, string, int) key = (type, name, argCount);
            lock (s_Cache)
            {
                if (s_Cache.TryGetValue(key, out MethodInfo cached)) return cached;
            }
            MethodInfo found = null;
            for (Type t = type; t != null && t != typeof(object) && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(Flags))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    int n = m.GetParameters().Length;
                    if (n == argCount || (argCount == 1 && n == 0))
                    {
                        if (found == null || n == argCount) found = m;
                        if (n == argCount) break;
                    }
                }
            }
            lock (s_Cache)
            {
                s_Cache[key] = found;
            }
            return found;
        }

        internal static bool Has(object target, string name) => Find(target.GetType(), name, 0) != null;

        /// <summary>Calls the method if present; exceptions are logged the way Unity logs them. Returns whether a method was found.</summary>
        internal static bool Call(object target, string name, params object[] args)
        {
            return TryCall(target, name, args, out _);
        }

        internal static bool TryCall(object target, string name, object[] args, out object result)
        {
            result = null;
            args = args ?? new object[0];
            MethodInfo m = Find(target.GetType(), name, args.Length);
            if (m == null) return false;
            object[] callArgs = m.GetParameters().Length == 0 ? null : args;
            try
            {
                result = m.Invoke(target, callArgs);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return true;
            }
            catch (ArgumentException e)
            {
                Debug.LogException(e);
                return true;
            }
            if (result is System.Collections.IEnumerator routine && target is MonoBehaviour mb)
            {
                result = mb.StartCoroutine(routine);
            }
            return true;
        }
    }
}
