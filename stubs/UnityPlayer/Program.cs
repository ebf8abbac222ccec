// The host's part (stand-in for the Unity player): starts the in-process game server, builds the main scene,
// runs frames until the game reaches GameState.Base (or a frame limit), and prints the state reached.
using System;
using UnityEngine;

namespace UnityPlayer
{
    public static class Program
    {
        public const int FrameLimit = 3000;

        public static int Main()
        {
            // UNITYPLAYER_TRACE=1 also prints the exceptions the client catches and only logs by message.
            if (Environment.GetEnvironmentVariable("UNITYPLAYER_TRACE") == "1")
            {
                AppDomain.CurrentDomain.FirstChanceException += (s, e) => Console.Error.WriteLine("[first chance] " + e.Exception.GetType().Name + ": " + e.Exception.Message + "\n" + new System.Diagnostics.StackTrace(1, true));
            }

            GameServerHost.Start();
            MainScene.Build();
            bool reached = EngineLoop.RunUntil(() => GameStateManager.GameState == GameState.Base, FrameLimit, 1f / 30f);
            StateReport.Print(Console.Out);
            return reached ? 0 : 1;
        }
    }
}
