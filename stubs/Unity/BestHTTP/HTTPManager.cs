// Stand-in for BestHTTP's HTTPManager (outside Unity asset): only what the game's scripts call.
// It never opens a socket; it only holds the settings and pumps queued work on the main thread.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BestHTTP
{
    public static class HTTPManager
    {
        private static readonly object QueueLock = new object();
        private static List<Action> _queue = new List<Action>();
        private static GameObject _runnerObject;

        public static TimeSpan ConnectTimeout { get; set; } = TimeSpan.FromSeconds(20);

        public static bool UseAlternateSSLDefaultValue { get; set; }

        public static void Setup()
        {
            EnsureRunner();
        }

        /// <summary>
        /// Runs the work queued before this call, on the calling (main) thread; work queued while
        /// it runs waits for the next call. Called every frame by the hidden runner object.
        /// </summary>
        public static void OnUpdate()
        {
            List<Action> pending;
            lock (QueueLock)
            {
                if (_queue.Count == 0)
                {
                    return;
                }

                pending = _queue;
                _queue = new List<Action>();
            }

            foreach (var action in pending)
            {
                try
                {
                    action();
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                }
            }
        }

        /// <summary>Queues work for the next OnUpdate; safe from any thread.</summary>
        internal static void RunOnUpdate(Action action)
        {
            lock (QueueLock)
            {
                _queue.Add(action);
            }
        }

        internal static void EnsureRunner()
        {
            if (_runnerObject != null)
            {
                return;
            }

            _runnerObject = new GameObject("HTTP Update Delegator");
            _runnerObject.hideFlags = HideFlags.HideAndDontSave;
            UnityEngine.Object.DontDestroyOnLoad(_runnerObject);
            _runnerObject.AddComponent<HTTPUpdateDelegator>();
        }
    }

    /// <summary>Hidden runner: calls HTTPManager.OnUpdate once a frame.</summary>
    public sealed class HTTPUpdateDelegator : MonoBehaviour
    {
        private void Update()
        {
            HTTPManager.OnUpdate();
        }
    }
}
