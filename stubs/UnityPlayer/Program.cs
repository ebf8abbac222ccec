// The host's part (stand-in for the Unity player): starts the in-process game server, builds the main scene,
// runs frames until the game reaches GameState.Base (or a frame limit), and prints the state reached. With the
// argument "new-player" the starting command center is damaged, as a new player's is, and the frames run until
// the main tutorial's first step shows.
using System;
using System.Linq;
using Assets.Tutorial.Scripts;
using UnityEngine;

namespace UnityPlayer
{
    public static class Program
    {
        public const int FrameLimit = 3000;

        public static int Main(string[] args)
        {
            // UNITYPLAYER_TRACE=1 also prints the exceptions the client catches and only logs by message.
            if (Environment.GetEnvironmentVariable("UNITYPLAYER_TRACE") == "1")
            {
                AppDomain.CurrentDomain.FirstChanceException += (s, e) => Console.Error.WriteLine("[first chance] " + e.Exception.GetType().Name + ": " + e.Exception.Message + "\n" + new System.Diagnostics.StackTrace(1, true));
            }

            bool newPlayer = args.Contains("new-player");
            GameServerHost.Start(newPlayer);
            MainScene.Build();
            bool reached = EngineLoop.RunUntil(newPlayer
                ? (Func<bool>)(() => Init.IsGameStarted && TutorialManager.Instance.CurrentSequence != null)
                : () => GameStateManager.GameState == GameState.Base, FrameLimit, 1f / 30f);
            StateReport.Print(Console.Out);
            return reached ? 0 : 1;
        }
    }
}
