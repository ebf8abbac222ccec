// Stand-in for UnityEngine.Network (Unity engine, legacy networking): only the local player's address.
namespace UnityEngine
{
    public static class Network
    {
        public static NetworkPlayer player
        {
            get { return new NetworkPlayer(); }
        }
    }

    public struct NetworkPlayer
    {
        /// <summary>
        /// This machine's loopback address: the stand-in has no network.
        /// </summary>
        public string ipAddress
        {
            get { return "127.0.0.1"; }
        }
    }
}
