// Stand-in for the game's server (the real server is not rebuilt): the handlers for the admin commands of development builds.
using Newtonsoft.Json.Linq;

namespace Jalberel.Stubs.Server
{
    public static partial class Handlers
    {
        private static void RegisterAdmin(Router r)
        {
        }
    }
}
