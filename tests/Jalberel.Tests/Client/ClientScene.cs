using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using BestHTTP.SignalR;
using Jalberel.Shared.Enums;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TMPro;
using UnityEngine;
using WelveRix.Network;

namespace Jalberel.Tests.Client
{
    /// <summary>Server double: records the hub calls the client makes; the test answers them.</summary>
    internal sealed class HubDouble : IInProcessHub
    {
        private readonly List<(string Method, object[] Args)> _calls = new List<(string, object[])>();
        private HubConnectionContext _context;
        private string _hubName;

        public void OnCall(HubConnectionContext context, string hubName, string method, object[] args)
        {
            lock (_calls)
            {
                _context = context;
                _hubName = hubName;
                _calls.Add((method, args));
            }
        }

        public List<object[]> Calls(string method)
        {
            lock (_calls) return _calls.Where(c => c.Method == method).Select(c => c.Args).ToList();
        }

        public List<JObject> Requests => Calls("RequestResponse").Select(a => JObject.Parse((string)a[0])).ToList();

        private static double _serverTime = 2e12;

        /// <summary>Pushes a reply on "RequestResponse", shaped as the game server sends it; returns
        /// its ServerTime (ms), later for each reply.</summary>
        public double Reply(int requestId, HttpStatusCode code, object data = null)
        {
            double serverTime = _serverTime += 1e7;
            string json = JsonConvert.SerializeObject(new
            {
                Code = (int)code, Message = code.ToString(), RequestId = requestId, ServerTime = serverTime, DataObject = data
            });
            _context.Push(_hubName, "RequestResponse", json);
            return serverTime;
        }
    }

    /// <summary>
    /// The objects the request path reads: Init (its UI root with the error overlay), Server,
    /// JalberelGame, LanguageManager, NetworkHandler + AzureQueueHandler connected to a HubDouble.
    /// Init and JalberelGame stay inactive (their Awake needs the whole scene); only their
    /// Instance and UI root are used here.
    /// </summary>
    internal sealed class ClientScene : IDisposable
    {
        public readonly HubDouble Server = new HubDouble();
        public readonly string Host;
        public readonly Transform ErrorOverlay;

        public ClientScene()
        {
            // A request of a game that an earlier test started would otherwise be sent again by its retry timer
            // 30 s later, into whatever game runs then, with a session that game's server refuses.
            StartedGame.EndEarlierGame();
            EngineLoop.Reset();
            // The start-up login (GameInitializer) is not wanted here; the request lists are reset
            // below as the connector's onOpen would.
            Init.IsGameStarted = true;
            StartSettings.Host = AzureHost.None;

            var init = Inactive("Init").AddComponent<Init>();
            Init.Instance = init;
            var uiRoot = new GameObject("UI Camera");
            init.UiObjectsRoot = uiRoot.transform;
            var error = new GameObject("Error");
            error.transform.SetParent(uiRoot.transform);
            error.SetActive(false);
            var message = new GameObject("message");
            message.transform.SetParent(error.transform);
            message.AddComponent<TextMeshPro>();
            ErrorOverlay = error.transform;

            JalberelGame.Instance = Inactive("JalberelGame").AddComponent<JalberelGame>();
            global::Server.Instance = null;
            new GameObject("Server").AddComponent<global::Server>();
            new GameObject("LanguageManager").AddComponent<LanguageManager>()
                .LoadLanguage(new Dictionary<int, string> { { 2826, "Session expired" } });

            NetworkHandler.Instance = null;
            var network = new GameObject("Network");
            network.AddComponent<AzureQueueHandler>();
            network.AddComponent<NetworkHandler>();
            Host = NetworkHandler.Instance.HostName;
            InProcessServers.Register(Host, Server);
            NetworkHandler.Instance.Initialize();
            if (!Pump(() => NetworkHandler.Instance.IsConnected()))
                throw new InvalidOperationException("SignalR stand-in did not connect");
            ClientRequestQueue.Initialize();
        }

        public string ErrorText => ErrorOverlay.gameObject.activeSelf
            ? ErrorOverlay.Find("message").GetComponent<TextMeshPro>().text
            : null;

        /// <summary>Runs frames (with real time passing for the thread pool and timers) until done.</summary>
        public static bool Pump(Func<bool> done, double seconds = 5)
        {
            DateTime until = DateTime.UtcNow.AddSeconds(seconds);
            while (DateTime.UtcNow < until)
            {
                if (done()) return true;
                EngineLoop.RunFrame();
                Thread.Sleep(2);
            }
            return done();
        }

        /// <summary>Pumps until the client has taken in a reply (RecieveResponse first stores its
        /// ServerTime) and the main-thread queue is empty.</summary>
        public static bool PumpUntilReplyHandled(double serverTime)
        {
            return Pump(() => global::Server.TimeStampMs >= (long)serverTime - 1000 && NetworkHandler.AzureQueueHandler.ActionCount == 0);
        }

        private static GameObject Inactive(string name)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            return go;
        }

        public void Dispose()
        {
            InProcessServers.Unregister(Host);
            StartedGame.StopRetryTimers();
            NetworkHandler.Instance?.SignalRConnector?.Disconnect();
            NetworkHandler.Instance = null;
            global::Server.Instance = null;
            JalberelGame.Instance = null;
            Init.Instance = null;
            Init.IsGameStarted = false;
            UserObject.MyUser = null;
            EngineLoop.Reset();
        }
    }
}
