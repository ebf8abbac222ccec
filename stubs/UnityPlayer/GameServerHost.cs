// Starts the in-process stand-in of the game's server (stubs/GameServer), which the BestHTTP SignalR stand-in
// reaches under the host name of GameSettings.AzureHostnames ("localhost").
using System.Linq;
using Newtonsoft.Json.Linq;

namespace UnityPlayer
{
    public static class GameServerHost
    {
        public static void Start(bool newPlayer = false)
        {
            Jalberel.Stubs.Server.GameServer.Start(gameDataJson: newPlayer ? NewPlayerGameData() : null);
        }

        /// <summary>The bundled game data with the starting command center damaged, as a new player's is.</summary>
        public static string NewPlayerGameData()
        {
            var data = JObject.Parse(Jalberel.Stubs.Server.ServerState.DefaultGameDataJson());
            var cc = data["StartingUser"]["WorldObjects"].First(o => (int)o["ObjectId"] == (int)Jalberel.Shared.Enums.GameObjectId.CommandCenter);
            cc["IsDamaged"] = true;
            return data.ToString();
        }
    }
}
