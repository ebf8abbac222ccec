// Starts the in-process stand-in of the game's server (stubs/GameServer), which the BestHTTP SignalR stand-in
// reaches under the host name of GameSettings.AzureHostnames ("localhost").
namespace UnityPlayer
{
    public static class GameServerHost
    {
        public static void Start()
        {
            Jalberel.Stubs.Server.GameServer.Start();
        }
    }
}
