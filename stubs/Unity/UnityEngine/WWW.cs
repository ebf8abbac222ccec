// Stand-in for UnityEngine.WWW (Unity engine): reads file:// URLs from disk; any other URL fails at once (no network is used).
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Reads the whole file inside the constructor, so isDone and progress are final at once;
    /// Unity's WWW loads asynchronously.
    /// </summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        public WWW(string url)
        {
            this.url = url;
            bytes = new byte[0];
            if (url != null && url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                string path = new Uri(url).LocalPath;
                try
                {
                    bytes = File.ReadAllBytes(path);
                }
                catch (Exception e)
                {
                    error = e.Message;
                }
            }
            else
            {
                error = "Network access is not available in the Unity stand-in: " + url;
            }
        }

        public string url { get; }
        public byte[] bytes { get; }
        public string error { get; }
        public bool isDone => true;
        public float progress => 1f;
        public string text => Encoding.UTF8.GetString(bytes);
        public override bool keepWaiting => false;

        public void Dispose()
        {
        }
    }
}
