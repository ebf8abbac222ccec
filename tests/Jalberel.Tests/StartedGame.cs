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
            EngineLoop.Reset();
            GameServer.Reset(gameDataJson);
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
