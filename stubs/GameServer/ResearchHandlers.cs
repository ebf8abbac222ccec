// Stand-in for the game's server (the real server is not rebuilt): the handlers for research, exploration and achievements.
using Newtonsoft.Json.Linq;

namespace Jalberel.Stubs.Server
{
    public static partial class Handlers
    {
        private static void RegisterResearch(Router r)
        {
        }
    }
}
