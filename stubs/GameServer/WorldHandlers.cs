// Stand-in for the game's server (the real server is not rebuilt): the handlers for the world map: other bases, attacks, troop movements and resource tiles.
using Newtonsoft.Json.Linq;

namespace Jalberel.Stubs.Server
{
    public static partial class Handlers
    {
        private static void RegisterWorld(Router r)
        {
        }
    }
}
