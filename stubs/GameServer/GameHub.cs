// Stand-in for the game's server (the real server is not rebuilt): the SignalR hub the client's
// BestHTTP connection reaches in-process. It takes the hub calls "RequestResponse", "Queue",
// "AddUserMapping", "SubscribeTopic" and "UnSubscribeTopic", answers each request on the hub method it
// came in on, and pushes "Event" messages to mapped users.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using BestHTTP.SignalR;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Jalberel.Stubs.Server
{
    public class GameHub : IInProcessHub
    {
        public const string RequestResponseMethod = "RequestResponse";
        public const string QueueMethod = "Queue";
        public const string EventMethod = "Event";

        private readonly object _lock = new object();
        private readonly Router _router;
        private readonly string _gameDataJson;
        private readonly Dictionary<int, List<Connected>> _userConnections = new Dictionary<int, List<Connected>>();
        private readonly Dictionary<string, HashSet<string>> _topics = new Dictionary<string, HashSet<string>>();
        private readonly Dictionary<string, string> _repliesByGuid = new Dictionary<string, string>();
        private readonly List<string> _log = new List<string>();
        private readonly System.Threading.Timer _clockTick;

        /// <summary>How often the server looks at its clock for attacks that have arrived.</summary>
        private const int ClockTickMilliseconds = 250;

        /// <summary>A new server with a fresh state from the given game data JSON (bundled GameData.json when null).</summary>
        public GameHub(string gameDataJson = null)
        {
            _gameDataJson = gameDataJson;
            _router = Handlers.Register(new Router());
            Reset();
            _clockTick = new System.Threading.Timer(_ => Tick(), null, ClockTickMilliseconds, ClockTickMilliseconds);
        }

        /// <summary>The lock the state is changed under (requests, the clock's tick).</summary>
        internal object SyncRoot { get { return _lock; } }

        /// <summary>By its own clock, without an outside call, the server resolves each attack that has arrived.</summary>
        private void Tick()
        {
            lock (_lock)
            {
                try
                {
                    Handlers.ResolveArrivedAttacks(this);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("[GameServer] resolving arrived attacks failed: " + e);
                }
            }
        }

        /// <summary>Stops the clock's tick (the server is stopped).</summary>
        internal void StopClock()
        {
            _clockTick.Dispose();
        }

        /// <summary>The server's clock; a test may replace it. Defaults to the real UTC time.</summary>
        public Func<DateTimeOffset> Clock { get; set; } = () => DateTimeOffset.UtcNow;

        /// <summary>Everything the server keeps in memory.</summary>
        public ServerState State { get; private set; }

        public Router Router { get { return _router; } }

        /// <summary>"METHOD endpoint → code" for every request answered, oldest first.</summary>
        public IReadOnlyList<string> Log
        {
            get { lock (_lock) return _log.ToList(); }
        }

        /// <summary>Topics each connection subscribed to with SubscribeTopic, by connection id.</summary>
        public IReadOnlyDictionary<string, HashSet<string>> Topics
        {
            get { lock (_lock) return _topics.ToDictionary(p => p.Key, p => new HashSet<string>(p.Value)); }
        }

        public long NowSeconds { get { return Clock().ToUnixTimeSeconds(); } }

        /// <summary>Drops all state and loads a fresh one from the game data (optionally new game data).</summary>
        public void Reset(string gameDataJson = null)
        {
            lock (_lock)
            {
                State = ServerState.Load(gameDataJson ?? _gameDataJson, NowSeconds);
                _userConnections.Clear();
                _topics.Clear();
                _repliesByGuid.Clear();
                _log.Clear();
            }
        }

        public void OnCall(HubConnectionContext context, string hubName, string method, object[] args)
        {
            switch (method)
            {
                case RequestResponseMethod:
                case QueueMethod:
                    var reply = Answer(args.Length > 0 ? args[0] as string : null);
                    if (reply != null) context.Push(hubName, method, reply);
                    break;
                case "AddUserMapping":
                    MapUser(context, hubName, args.Length > 0 ? args[0] : null);
                    break;
                case "SubscribeTopic":
                case "UnSubscribeTopic":
                    var topic = args.Length > 1 ? Convert.ToString(args[1]) : null;
                    if (topic == null) break;
                    lock (_lock)
                    {
                        HashSet<string> set;
                        if (!_topics.TryGetValue(context.ConnectionId, out set)) _topics[context.ConnectionId] = set = new HashSet<string>();
                        if (method == "SubscribeTopic") set.Add(topic); else set.Remove(topic);
                    }
                    break;
            }
        }

        /// <summary>
        /// Answers one request given as the JSON of a ClientRequest; returns the JSON of the reply
        /// (a ClientResponse), or null if the text is not a request at all.
        /// </summary>
        public string Answer(string requestJson)
        {
            if (string.IsNullOrEmpty(requestJson)) return null;
            var watch = Stopwatch.StartNew();
            JObject request;
            try
            {
                request = JObject.Parse(requestJson);
            }
            catch (JsonException)
            {
                return null;
            }

            lock (_lock)
            {
                var guid = (string)request["UniqueGuid"];
                string earlier;
                // A retry of a request already answered gets the same answer, without doing it twice.
                if (!string.IsNullOrEmpty(guid) && guid != Guid.Empty.ToString() && _repliesByGuid.TryGetValue(guid, out earlier))
                {
                    return earlier;
                }

                var now = Clock();
                var reply = new JObject();
                HttpStatusCode code;
                string message = "ok";
                JToken data = null;
                int method = Verb.Parse(request["Method"]);
                string path = StripVersion((string)request["Endpoint"] ?? "/");
                try
                {
                    data = Handle(request, method, path, now.ToUnixTimeSeconds());
                    code = HttpStatusCode.OK;
                }
                catch (ApiError error)
                {
                    code = error.Code;
                    message = error.Message;
                }

                var session = SessionOf(request);
                reply["Code"] = (int)code;
                // A copy, so the reply never shares (or parents) a token of the state.
                reply["DataObject"] = data?.DeepClone();
                reply["GameWorld"] = session?.WorldId;
                reply["Message"] = message;
                reply["RequestId"] = (int?)request["Id"] ?? 0;
                // Milliseconds since the Unix epoch: Server.InitializeServerTimeStamp divides by 1000.
                reply["ServerTime"] = (double)now.ToUnixTimeMilliseconds();
                reply["TimeTaken"] = watch.ElapsedMilliseconds;

                var json = reply.ToString(Formatting.None);
                _log.Add(MethodName(method) + " " + path + " -> " + (int)code);
                if (!string.IsNullOrEmpty(guid) && guid != Guid.Empty.ToString() && code != HttpStatusCode.RequestTimeout)
                {
                    _repliesByGuid[guid] = json;
                }

                return json;
            }
        }

        private JToken Handle(JObject request, int method, string path, long now)
        {
            var parameters = new Dictionary<string, string>();
            var route = _router.Find(method, path, parameters);
            if (route == null)
            {
                throw new ApiError(HttpStatusCode.NotFound, "No endpoint " + MethodName(method) + " " + path);
            }

            var session = SessionOf(request);
            if (route.RequiresSession && session == null)
            {
                throw new ApiError(HttpStatusCode.Unauthorized, "Not logged in");
            }

            var call = new ApiCall
            {
                Request = request,
                Method = method,
                Path = path,
                Params = parameters,
                Data = request["Data"] as JObject ?? new JObject(),
                Session = session,
                User = session != null && State.Users.ContainsKey(session.UserId) ? State.Users[session.UserId] : null,
                State = State,
                Hub = this,
                Now = now
            };
            return route.Handler(call);
        }

        private SessionRecord SessionOf(JObject request)
        {
            var hash = (string)request["SessionHash"];
            SessionRecord session;
            return hash != null && State.Sessions.TryGetValue(hash, out session) ? session : null;
        }

        /// <summary>"/1/users/3" → "/users/3": drops the leading API major version the client adds.</summary>
        private static string StripVersion(string endpoint)
        {
            var parts = endpoint.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            int ignored;
            if (parts.Length > 0 && int.TryParse(parts[0], out ignored))
            {
                parts = parts.Skip(1).ToArray();
            }

            return "/" + string.Join("/", parts);
        }

        private static string MethodName(int method)
        {
            switch (method)
            {
                case Verb.Get: return "GET";
                case Verb.Patch: return "PATCH";
                case Verb.Post: return "POST";
                case Verb.Delete: return "DELETE";
                case Verb.Put: return "PUT";
                default: return method.ToString();
            }
        }

        // ---- events ----

        private class Connected
        {
            public HubConnectionContext Context;
            public string HubName;
        }

        private void MapUser(HubConnectionContext context, string hubName, object userIdArg)
        {
            int userId;
            if (userIdArg == null || !int.TryParse(Convert.ToString(userIdArg, System.Globalization.CultureInfo.InvariantCulture), out userId)) return;
            lock (_lock)
            {
                List<Connected> list;
                if (!_userConnections.TryGetValue(userId, out list)) _userConnections[userId] = list = new List<Connected>();
                list.RemoveAll(c => !c.Context.IsConnected || c.Context == context);
                list.Add(new Connected { Context = context, HubName = hubName });
            }
        }

        /// <summary>Users mapped with AddUserMapping to a connection that is still open.</summary>
        public IReadOnlyList<int> MappedUsers
        {
            get
            {
                lock (_lock) return _userConnections.Where(p => p.Value.Any(c => c.Context.IsConnected)).Select(p => p.Key).ToList();
            }
        }

        /// <summary>
        /// Pushes a SharedEvent {Id, Method, Endpoint, Data} on "Event" to every open connection mapped
        /// to the user. Method is "GET", "PATCH", "POST", "DELETE" or "PUT" (or a RequestMethod number).
        /// Returns the number of connections it was pushed to.
        /// </summary>
        public int PushEvent(int userId, string method, string endpoint, object data)
        {
            var sharedEvent = new JObject
            {
                ["Id"] = Guid.NewGuid().ToString(),
                ["Method"] = Verb.Parse(method),
                ["Endpoint"] = endpoint,
                ["Data"] = data == null ? JValue.CreateNull() : (data as JToken ?? JToken.FromObject(data))
            };
            var json = sharedEvent.ToString(Formatting.None);
            List<Connected> targets;
            lock (_lock)
            {
                List<Connected> list;
                targets = _userConnections.TryGetValue(userId, out list) ? list.Where(c => c.Context.IsConnected).ToList() : new List<Connected>();
            }

            foreach (var target in targets)
            {
                target.Context.Push(target.HubName, EventMethod, json);
            }

            return targets.Count;
        }
    }
}
