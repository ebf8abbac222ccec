// The host's report of the state the start reached: user, world, own base with its buildings, game state, the main
// tutorial's step, and what
// failed on the way (the exceptions the engine logged).
using System.IO;
using System.Linq;
using Jalberel.Shared.Models.Dto;
using UnityEngine;

namespace UnityPlayer
{
    public static class StateReport
    {
        public static void Print(TextWriter o)
        {
            o.WriteLine();
            o.WriteLine("=== State reached after " + Time.frameCount + " frames (" + Time.time.ToString("0.0") + " s) ===");
            ClientMyUser user = UserObject.MyUser;
            if (user == null)
            {
                o.WriteLine("User:   (none)");
            }
            else
            {
                o.WriteLine("User:   id " + user.Id + ", name " + user.Name + ", level " + user.Level() + ", gold " + user.Gold);
            }

            string world = Server.Instance == null ? null : Server.Instance.CurrentWorld;
            o.WriteLine("World:  " + (world ?? "(none)"));

            ClientBase own = World.Instance == null ? null : (ClientBase)World.Instance.CurrentBase;
            if (own == null)
            {
                o.WriteLine("Base:   (none)");
            }
            else
            {
                o.WriteLine("Base:   id " + own.Id + ", name " + own.Name + ", at " + own.X() + "," + own.Y());
                foreach (ClientWorldObject b in own.Buildings())
                {
                    o.WriteLine("        " + b.ObjectId + " level " + b.CurrentLevel() + " (id " + b.Id + ")");
                }
            }

            o.WriteLine("State:  " + GameStateManager.GameState);
            // A new player's start is in the main tutorial: its step, and what the step's speech bubble says.
            var tutorial = Assets.Tutorial.Scripts.TutorialManager.Instance;
            if (tutorial != null && tutorial.CurrentSequence != null)
            {
                var bubble = GameObject.Find("Canvas/TutorialCanvas/ConversationUI/Panel/Bubble/Text");
                string said = bubble != null && bubble.activeInHierarchy ? bubble.GetComponent<UnityEngine.UI.Text>().text : null;
                o.WriteLine("Tutorial: " + tutorial.CurrentSequence.GetType().Name + (string.IsNullOrEmpty(said) ? string.Empty : ", saying \"" + said + "\""));
            }
            var exceptions = EngineLoop.LoggedExceptions;
            o.WriteLine("Logged exceptions: " + exceptions.Count);
            foreach (var e in exceptions.Take(20))
            {
                o.WriteLine("  " + e.GetType().Name + ": " + e.Message + " @ " + (e.StackTrace ?? string.Empty).Split('\n').FirstOrDefault()?.Trim());
            }
        }
    }
}
