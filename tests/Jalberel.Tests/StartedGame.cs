using System;
using Jalberel.Stubs.Server;
using UnityEngine;
using UnityPlayer;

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
        /// Returns whether the game reached GameState.Base.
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
            EngineLoop.Reset();
            var server = GameServer.Reset(gameDataJson);
            prepareServer?.Invoke(server);
            // Client statics that outlive the scene, set back as JalberelGame.Restart does.
            GameStateManager.GameState = GameState.Loading;
            MessageHub.Instance = null;
            UserObject.MyUser = null;
            MainScene.Build();
            return RunUntil(() => GameStateManager.GameState == GameState.Base, Program.FrameLimit);
        }

        public static bool RunUntil(Func<bool> condition, int maxFrames = 600)
        {
            return EngineLoop.RunUntil(condition, maxFrames, FrameTime);
        }

        public static void RunFrames(int count)
        {
            EngineLoop.RunFrames(count, FrameTime);
        }
    }
}
