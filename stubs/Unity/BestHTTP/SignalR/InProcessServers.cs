// Stand-in-only part of the BestHTTP SignalR stand-in (not in the real library): the registry through
// which an in-process server stand-in is reached by the connection's host name. No network is used.
using System;
using System.Collections.Generic;
using System.IO;
using BestHTTP.SignalR.Hubs;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BestHTTP.SignalR
{
    /// <summary>A server stand-in that receives the hub calls of connected clients.</summary>
    public interface IInProcessHub
    {
        /// <summary>
        /// Called synchronously inside the client's Hub.Call, with the arguments exactly as the
        /// client passed them. Answer with context.Push (delivered later, on the main thread).
        /// </summary>
        void OnCall(HubConnectionContext context, string hubName, string method, object[] args);
    }

    /// <summary>Servers registered by host name (case-insensitive), e.g. "game.local".</summary>
    public static class InProcessServers
    {
        private static readonly object Lock = new object();
        private static readonly Dictionary<string, IInProcessHub> Servers =
            new Dictionary<string, IInProcessHub>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Registers a server under a host name; a full URL is accepted and its host used.</summary>
        public static void Register(string host, IInProcessHub server)
        {
            if (server == null)
            {
                throw new ArgumentNullException("server");
            }

            lock (Lock)
            {
                Servers[NormaliseHost(host)] = server;
            }
        }

        public static void Unregister(string host)
        {
            lock (Lock)
            {
                Servers.Remove(NormaliseHost(host));
            }
        }

        internal static IInProcessHub Find(string host)
        {
            lock (Lock)
            {
                IInProcessHub server;
                return Servers.TryGetValue(NormaliseHost(host), out server) ? server : null;
            }
        }

        private static string NormaliseHost(string host)
        {
            if (string.IsNullOrEmpty(host))
            {
                throw new ArgumentException("A host name is required.", "host");
            }

            Uri uri;
            if (host.Contains("://") && Uri.TryCreate(host, UriKind.Absolute, out uri))
            {
                return uri.Host;
            }

            return host;
        }
    }

    /// <summary>The server's handle on one open client connection.</summary>
    public sealed class HubConnectionContext
    {
        private readonly Connection _connection;

        internal HubConnectionContext(Connection connection)
        {
            _connection = connection;
            ConnectionId = Guid.NewGuid().ToString();
        }

        public string ConnectionId { get; }

        public string Host
        {
            get { return _connection.Uri.Host; }
        }

        /// <summary>False once the client closed this connection (or reopened a new one).</summary>
        public bool IsConnected
        {
            get { return _connection.State == ConnectionStates.Connected && _connection.Context == this; }
        }

        /// <summary>
        /// Pushes a call to the client's hub: on the next HTTPManager.OnUpdate the callback the
        /// client registered with hub.On(method, ...) gets a MethodCallMessage. Each argument goes
        /// through JSON as on the wire: strings stay strings, numbers become double, objects
        /// Dictionary&lt;string, object&gt;, arrays List&lt;object&gt;. Dropped if the connection is
        /// closed by then or the hub has no callback for the method. Safe from any thread.
        /// </summary>
        public void Push(string hubName, string method, params object[] args)
        {
            object[] wireArgs = WireCopy(args ?? new object[0]);
            HTTPManager.RunOnUpdate(() =>
            {
                if (IsConnected)
                {
                    _connection.DeliverPush(hubName, method, wireArgs);
                }
            });
        }

        private static object[] WireCopy(object[] args)
        {
            var copy = new object[args.Length];
            for (int i = 0; i < args.Length; i++)
            {
                string json = JsonConvert.SerializeObject(args[i]);
                using (var reader = new JsonTextReader(new StringReader(json)))
                {
                    reader.DateParseHandling = DateParseHandling.None;
                    reader.FloatParseHandling = FloatParseHandling.Double;
                    copy[i] = ToPlain(JToken.Load(reader));
                }
            }

            return copy;
        }

        private static object ToPlain(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    var dictionary = new Dictionary<string, object>();
                    foreach (var property in ((JObject)token).Properties())
                    {
                        dictionary[property.Name] = ToPlain(property.Value);
                    }

                    return dictionary;
                case JTokenType.Array:
                    var list = new List<object>();
                    foreach (var item in (JArray)token)
                    {
                        list.Add(ToPlain(item));
                    }

                    return list;
                case JTokenType.Integer:
                case JTokenType.Float:
                    return token.Value<double>();
                case JTokenType.Boolean:
                    return token.Value<bool>();
                case JTokenType.Null:
                case JTokenType.Undefined:
                    return null;
                default:
                    return token.Value<string>();
            }
        }
    }
}
