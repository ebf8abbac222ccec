using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using Jalberel.Stubs.Server;
using UnityEngine;
using UnityPlayer;
using WelveRix.Network;

namespace Jalberel.Tests
{
    /// <summary>
    /// Starts the game in this process as the host does: a fresh server stand-in, a fresh engine, the
    /// main scene, and frames until the own base is shown.
    /// </summary>
    public static class StartedGame
    {
        public const float FrameTime = 1f / 30f;

        /// <summary>
        /// Returns whether the game reached its own base, or the main tutorial, with its loading bar filled.
        /// </summary>
        public static bool Start(string gameDataJson = null)
        {
            return Start(gameDataJson, null);
        }

        /// <summary>
        /// The same, with the server's state changed before the start.
        /// </summary>
        public static bool Start(Action<GameHub> prepareServer)
        {
            return Start(null, prepareServer);
        }

        private static bool Start(string gameDataJson, Action<GameHub> prepareServer)
        {
            EndEarlierGame();
            EngineLoop.Reset();
            var server = GameServer.Start(gameDataJson: gameDataJson);
            prepareServer?.Invoke(server);
            // Client statics that outlive the scene, set back as JalberelGame.Restart does.
            GameStateManager.GameState = GameState.Loading;
            MessageHub.Instance = null;
            UserObject.MyUser = null;
            // Nor handlers that an earlier game's views added to the client's static events.
            foreach (var type in new[] { typeof(ViewManager), typeof(ExplorationManager) })
            {
                foreach (var e in type.GetEvents(BindingFlags.Public | BindingFlags.Static))
                {
                    type.GetField(e.Name, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
                }
            }
            // A new process has no tutorial counted as completed yet.
            TutorialTriggerConditions.CompletedMain = TutorialTriggerConditions.CompletedTrainUnits = false;
            TutorialTriggerConditions.CompletedResearch = TutorialTriggerConditions.CompletedWorkers = false;
            MainScene.Build();
            // The player acts once the loading bar is full, which marks the game started: in the own base, or in the
            // main tutorial that a new player's start enters.
            return RunUntil(() => Init.IsGameStarted && (GameStateManager.GameState == GameState.Base || Assets.Tutorial.Scripts.TutorialManager.Instance.InTutorial), Program.FrameLimit);
        }

        /// <summary>
        /// Ends the game an earlier test left running, before a new one or a client scene takes the client's statics.
        /// </summary>
        internal static void EndEarlierGame()
        {
            // The earlier game's requests still awaiting their replies get them in its own frames: a reply or request
            // that a busy thread pool hands on only after the new scene is built would land in the new game's queue
            // (a request sent there with the earlier session is refused, which ends that game's session).
            var answered = DateTime.UtcNow.AddSeconds(10);
            while (NetworkHandler.Instance != null && NetworkHandler.Instance.IsConnected() && DateTime.UtcNow < answered
                && (RequestList("_requestsWaitingForResponse").Count > 0 || NetworkHandler.AzureQueueHandler.ActionCount > 0))
            {
                RunFrames(1);
            }
            StopRetryTimers();
            // The earlier game's connection closes, and its requests and replies still being serialised or
            // parsed on the thread pool land in its own queue before the new scene takes the static one: on a
            // busy machine they may wait in the pool's queue longer than the last 100 ms.
            NetworkHandler.Instance?.SignalRConnector?.Disconnect();
            var drained = DateTime.UtcNow.AddSeconds(10);
            while (ThreadPool.PendingWorkItemCount > 0 && DateTime.UtcNow < drained)
            {
                Thread.Sleep(10);
            }
            Thread.Sleep(100);
        }

        /// <summary>
        /// A request still waiting from an earlier game would be sent again by its retry timer into
        /// the next one, with a session the fresh server does not know (or, between games, with no
        /// NetworkHandler at all, which throws on the timer's thread and ends the process).
        /// </summary>
        internal static void StopRetryTimers()
        {
            foreach (var name in new[] { "_requestQueue", "_requestsWaitingForResponse" })
            {
                foreach (var item in RequestList(name).ToList())
                {
                    item.Timer?.Dispose();
                    item.Timer = null;
                }
            }
            ClientRequestQueue.Initialize();
        }

        /// <summary>One of the client's request lists (none before the first request).</summary>
        private static List<ClientQueueItem> RequestList(string name)
        {
            var field = typeof(ClientRequestQueue).GetField(name, BindingFlags.NonPublic | BindingFlags.Static);
            return (List<ClientQueueItem>)field.GetValue(null) ?? new List<ClientQueueItem>();
        }

        /// <summary>
        /// Runs frames until the condition holds. Replies are parsed on the thread pool, so each frame
        /// also leaves them a moment of real time, as a device's frame would.
        /// </summary>
        public static bool RunUntil(Func<bool> condition, int maxFrames = 600)
        {
            for (var i = 0; i < maxFrames; i++)
            {
                if (condition())
                {
                    return true;
                }
                RunFrames(1);
            }
            return condition();
        }

        public static void RunFrames(int count)
        {
            for (var i = 0; i < count; i++)
            {
                EngineLoop.RunFrame(FrameTime);
                Thread.Sleep(1);
            }
        }
    }
}
