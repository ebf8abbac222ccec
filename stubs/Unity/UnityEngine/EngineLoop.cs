// Stand-in-only entry point (not part of Unity's API): the host program and tests drive the Unity stand-in's frames here.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class EngineLoop
    {
        private static readonly List<Exception> s_Exceptions = new List<Exception>();

        /// <summary>Exceptions that scripts threw and the engine logged (Unity logs them and carries on), oldest first.</summary>
        public static IReadOnlyList<Exception> LoggedExceptions
        {
            get
            {
                lock (s_Exceptions)
                {
                    return s_Exceptions.ToArray();
                }
            }
        }

        internal static void RecordException(Exception e)
        {
            lock (s_Exceptions)
            {
                s_Exceptions.Add(e);
            }
        }

        /// <summary>Runs one frame: time advance, Start, FixedUpdate, trigger callbacks, Update, coroutines, Invoke timers, LateUpdate, end-of-frame yields, Destroys.</summary>
        public static void RunFrame(float deltaTime = 1f / 30f)
        {
            Time.Advance(deltaTime);
            RunPendingStarts();
            if (Time.timeScale > 0f)
            {
                CallAll("FixedUpdate");
                Physics.RunTriggers();
                CoroutineScheduler.Run(CoroutineScheduler.Phase.FixedUpdate);
            }
            Input.BeginFrame();
            CallAll("Update");
            CoroutineScheduler.Run(CoroutineScheduler.Phase.Update);
            InvokeScheduler.Run();
            CallAll("LateUpdate");
            CoroutineScheduler.Run(CoroutineScheduler.Phase.EndOfFrame);
            EngineState.FlushDestroys(false);
        }

        public static void RunFrames(int count, float deltaTime = 1f / 30f)
        {
            for (int i = 0; i < count; i++)
            {
                RunFrame(deltaTime);
            }
        }

        /// <summary>Runs frames until the condition holds (checked before each frame); false if maxFrames ran out first.</summary>
        public static bool RunUntil(Func<bool> condition, int maxFrames = 1000, float deltaTime = 1f / 30f)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition()) return true;
                RunFrame(deltaTime);
            }
            return condition();
        }

        /// <summary>Sends OnApplicationQuit to every live script, as Unity does when the player quits.</summary>
        public static void Quit()
        {
            foreach (MonoBehaviour mb in EngineState.Behaviours.ToArray())
            {
                if (!mb.m_Destroyed) ScriptMethods.Call(mb, "OnApplicationQuit");
            }
        }

        /// <summary>Sends OnApplicationPause(paused) to every live script.</summary>
        public static void Pause(bool paused)
        {
            foreach (MonoBehaviour mb in EngineState.Behaviours.ToArray())
            {
                if (!mb.m_Destroyed && mb.gameObject.activeInHierarchy) ScriptMethods.Call(mb, "OnApplicationPause", paused);
            }
        }

        /// <summary>Destroys every object and clears time, PlayerPrefs, input and all static registries.</summary>
        public static void Reset()
        {
            lock (s_Exceptions)
            {
                s_Exceptions.Clear();
            }
            EngineState.Reset();
            CoroutineScheduler.Reset();
            InvokeScheduler.Reset();
            Time.Reset();
            PlayerPrefs.Reset();
            Input.Reset();
            Application.Reset();
            Screen.Reset();
            Resources.Reset();
            LayerMask.Reset();
            Physics.ResetTriggers();
            GUI.Reset();
            SceneManagement.SceneManager.Reset();
        }

        private static void RunPendingStarts()
        {
            while (EngineState.PendingStart.Count > 0)
            {
                MonoBehaviour[] batch = EngineState.PendingStart.ToArray();
                EngineState.PendingStart.Clear();
                foreach (MonoBehaviour mb in batch)
                {
                    mb.RunStart();
                }
            }
        }

        private static void CallAll(string method)
        {
            foreach (MonoBehaviour mb in EngineState.Behaviours.ToArray())
            {
                if (mb.CanUpdate && ScriptMethods.Has(mb, method)) ScriptMethods.Call(mb, method);
            }
        }
    }
}
