// Stand-in for the game's server (the real server is not rebuilt): the one-line way to run it. Start
// registers a GameHub with the BestHTTP SignalR stand-in's InProcessServers under the host the client's
// GameSettings.AzureHostnames point at ("localhost"), so the client reaches it by that host name.
using BestHTTP.SignalR;

namespace Jalberel.Stubs.Server
{
    public static class GameServer
    {
        public const string DefaultHost = "localhost";

        /// <summary>The hub name the client connects to (GameSettings.AzureHubName).</summary>
        public const string HubName = "GameHub";

        private static readonly object Lock = new object();

        /// <summary>The running server, or null before Start / after Stop.</summary>
        public static GameHub Current { get; private set; }

        public static string Host { get; private set; }

        /// <summary>
        /// Starts a server with a fresh state (from the bundled GameData.json, or the given game data
        /// JSON) and registers it under the host; a server already running is stopped first.
        /// </summary>
        public static GameHub Start(string host = DefaultHost, string gameDataJson = null)
        {
            lock (Lock)
            {
                Stop();
                var hub = new GameHub(gameDataJson);
                InProcessServers.Register(host, hub);
                Current = hub;
                Host = host;
                return hub;
            }
        }

        /// <summary>Unregisters the running server; open connections no longer reach it once reopened.</summary>
        public static void Stop()
        {
            lock (Lock)
            {
                if (Current != null)
                {
                    InProcessServers.Unregister(Host);
                    Current.StopClock();
                    Current = null;
                    Host = null;
                }
            }
        }

        /// <summary>Loads a fresh state into the running server (starting one if none runs).</summary>
        public static GameHub Reset(string gameDataJson = null)
        {
            lock (Lock)
            {
                if (Current == null) return Start(DefaultHost, gameDataJson);
                Current.Reset(gameDataJson);
                return Current;
            }
        }

        /// <summary>Pushes an "Event" to the user's mapped connections; see GameHub.PushEvent.</summary>
        public static int PushEvent(int userId, string method, string endpoint, object data)
        {
            var hub = Current;
            return hub == null ? 0 : hub.PushEvent(userId, method, endpoint, data);
        }
    }
}
