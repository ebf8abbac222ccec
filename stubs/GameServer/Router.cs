// Stand-in for the game's server (the real server is not rebuilt): the route table that maps a
// request's (method, endpoint pattern) to one small handler, and the call/error types handlers use.
using System;
using System.Collections.Generic;
using System.Net;
using Newtonsoft.Json.Linq;

namespace Jalberel.Stubs.Server
{
    /// <summary>RequestMethod numbers as the client sends them (001 Enums/RequestMethod).</summary>
    public static class Verb
    {
        public const int Get = 0;
        public const int Patch = 1;
        public const int Post = 2;
        public const int Delete = 3;
        public const int Put = 4;

        public static int Parse(JToken token)
        {
            if (token == null || token.Type == JTokenType.Null) return Get;
            if (token.Type == JTokenType.Integer) return (int)token;
            switch (((string)token).ToUpperInvariant())
            {
                case "GET": return Get;
                case "PATCH": return Patch;
                case "POST": return Post;
                case "DELETE": return Delete;
                case "PUT": return Put;
                default:
                    int n;
                    return int.TryParse((string)token, out n) ? n : -1;
            }
        }
    }

    /// <summary>Thrown by a handler to answer with an error code instead of 200.</summary>
    public class ApiError : Exception
    {
        public ApiError(HttpStatusCode code, string message) : base(message)
        {
            Code = code;
        }

        public HttpStatusCode Code { get; }
    }

    /// <summary>One request as a handler sees it.</summary>
    public class ApiCall
    {
        public JObject Request;
        public int Method;
        /// <summary>The endpoint without its API version prefix, e.g. "/users/3/storage".</summary>
        public string Path;
        public Dictionary<string, string> Params = new Dictionary<string, string>();
        public JObject Data;
        public SessionRecord Session;
        public UserRecord User;
        public ServerState State;
        public GameHub Hub;
        /// <summary>Server time, seconds since the Unix epoch.</summary>
        public long Now;

        public int IntParam(string name)
        {
            int value;
            if (!int.TryParse(Params[name], out value)) throw new ApiError(HttpStatusCode.BadRequest, "Bad " + name + ": " + Params[name]);
            return value;
        }

        public long LongParam(string name)
        {
            long value;
            if (!long.TryParse(Params[name], out value)) throw new ApiError(HttpStatusCode.BadRequest, "Bad " + name + ": " + Params[name]);
            return value;
        }

        public bool Has(string key)
        {
            return Data != null && Data[key] != null && Data[key].Type != JTokenType.Null;
        }

        public T Get<T>(string key)
        {
            if (!Has(key)) throw new ApiError(HttpStatusCode.BadRequest, "Missing data: " + key);
            try
            {
                return Data[key].ToObject<T>();
            }
            catch (Exception)
            {
                throw new ApiError(HttpStatusCode.BadRequest, "Bad data: " + key);
            }
        }

        public T Get<T>(string key, T fallback)
        {
            return Has(key) ? Get<T>(key) : fallback;
        }
    }

    public class Route
    {
        public int Method;
        public string Pattern;
        public bool RequiresSession;
        public Func<ApiCall, JToken> Handler;

        private string[] _segments;

        public bool Match(int method, string[] path, Dictionary<string, string> parameters)
        {
            if (method != Method) return false;
            if (_segments == null) _segments = Pattern.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            if (_segments.Length != path.Length) return false;
            var found = new Dictionary<string, string>();
            for (int i = 0; i < path.Length; i++)
            {
                var segment = _segments[i];
                if (segment.StartsWith("{") && segment.EndsWith("}"))
                {
                    found[segment.Substring(1, segment.Length - 2)] = Uri.UnescapeDataString(path[i]);
                }
                else if (!string.Equals(segment, path[i], StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }
            }

            foreach (var pair in found) parameters[pair.Key] = pair.Value;
            return true;
        }
    }

    /// <summary>The table of (method, endpoint pattern) → handler. Add a request kind with one Add call.</summary>
    public class Router
    {
        private readonly List<Route> _routes = new List<Route>();

        public IReadOnlyList<Route> Routes { get { return _routes; } }

        /// <summary>Adds a route; patterns look like "/users/{userId}/storage".</summary>
        public Router Add(int method, string pattern, Func<ApiCall, JToken> handler, bool requiresSession = true)
        {
            _routes.Add(new Route { Method = method, Pattern = pattern, Handler = handler, RequiresSession = requiresSession });
            return this;
        }

        public Route Find(int method, string path, Dictionary<string, string> parameters)
        {
            var parts = path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (var route in _routes)
            {
                if (route.Match(method, parts, parameters)) return route;
            }

            return null;
        }
    }
}
