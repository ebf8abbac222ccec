/*
 * Owns the server connection as a scene singleton. Awake picks the host and wires up the shared
 * AzureQueueHandler. Initialize creates a SignalR connector whose start callback boots the game on
 * the first connection or restores the user mapping after a reconnect. Requests serialized by
 * ClientRequestQueue reach the connector through SendRequest or QueueRequest, and subscriptions
 * tie the user to per-user, alliance, base and world channels.
 */
using System;
using System.Net;
using System.Net.Security;
using System.Threading;
using Assets.Script.Game.Network.SignalR;
using BestHTTP;
using WelveRix.Network;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Jalberel.Shared;
using Jalberel.Shared.Enums;
using Jalberel.Shared.Extensions;
using Jalberel.Shared.Models.Dto;
using Jalberel.Shared.Models.Shared;
using UnityEngine;
using Timer = System.Threading.Timer;
using UnityEngine.SceneManagement;

namespace WelveRix.Network
{
    public class NetworkHandler : MonoBehaviour
    {
        public static NetworkHandler Instance;
        /// <summary>
        /// Static so ClientRequestQueue can post main-thread work without a handler reference; it
        /// is taken from the component on the same GameObject.
        /// </summary>
        public static AzureQueueHandler AzureQueueHandler;
        public SignalRConnector SignalRConnector;
        [HideInInspector]
        public string HostName = string.Empty;
        private bool _restoreMappingOnStart;
        void Awake()
        {
            AzureQueueHandler = GetComponent<AzureQueueHandler>();
            // A server certificate is accepted only when there are no SSL policy errors; the
            // handler is added with +=, so each Awake adds another one.
            ServicePointManager.ServerCertificateValidationCallback +=
                (sender, certificate, chain, sslPolicyErrors) => sslPolicyErrors == SslPolicyErrors.None;

            // A start-time host override takes precedence over the host already set on Init.
            if (StartSettings.Host != AzureHost.None)
            {
                Init.Instance.AzureHost = StartSettings.Host;
            }
            Debugger.Info("NetworkHandler Awake, connecting to host: " + Init.Instance.AzureHost, Debugger.LogCategory.Server);

            HostName = GameSettings.AzureHostnames[Init.Instance.AzureHost];
            // The first instance wins and a later one only logs, though the static
            // AzureQueueHandler above is assigned either way.
            if (Instance == null)
                Instance = this;
            else
                Debugger.Error("Instance already declared, that's not right. Fix it or suffer the consequences...", Debugger.LogCategory.Server);
        }

        public void SendRequest(string jsonAzureRequest)
        {
            SignalRConnector.SendRequestResponse(jsonAzureRequest);
        }

        public void QueueRequest(string jsonAzureRequest)
        {
            SignalRConnector.SendQueue(jsonAzureRequest);
        }

        /// <summary>
        /// Builds a fresh connector on every call, reconnects included; exceptions are logged, not
        /// rethrown.
        /// </summary>
        public void Initialize()
        {
            try
            {
                SignalRConnector = new SignalRConnector();
                SignalRConnector.Initialize(HostName, GameSettings.AzureHubName, () =>
                {
                    Debugger.Info("SignalRConnector started", Debugger.LogCategory.Server);
                    // Runs only before the game has started: game initialization is queued for the
                    // main thread and ClientRequestQueue is reset, so a later reconnect does
                    // neither.
                    if (!Init.IsGameStarted && Instance.IsConnected())
                    {
                        HTTPManager.Setup();
                        HTTPManager.UseAlternateSSLDefaultValue = true;
                        Action successAction = () =>
                        {
                            GameInitializer.Instance.InitializeGame();
                        };
                        AzureQueueItem action = new AzureQueueItem() { ItemAction = successAction };
                        AzureQueueHandler.QueueActionItemOnMain(action);
                        ClientRequestQueue.Initialize();
                    }
                    // Set by ReConnect and cleared here, so the user mapping is restored once per
                    // reconnect, on the main thread.
                    if (_restoreMappingOnStart && Instance.IsConnected())
                    {
                        _restoreMappingOnStart = false;
                        AzureQueueHandler.QueueActionItemOnMain(new AzureQueueItem() { ItemAction = SetEventUserId });
                    }
                });
            }
            catch (Exception e)
            {
                Debugger.Error("NetworkHandler: " + e, Debugger.LogCategory.Server);
            }
        }

        public bool IsConnected()
        {
            return SignalRConnector.IsConnected();
        }

        /// <summary>
        /// Replaces the connector; requests already sent wait on their retry timers to be resent.
        /// </summary>
        public void ReConnect()
        {
            _restoreMappingOnStart = true;
            Initialize();
        }

        public void OnApplicationQuit()
        {
            // Queued requests are dropped before the connection closes.
            ClientRequestQueue.Clear();
            SignalRConnector.Disconnect();
        }

        public void SetEventUserId()
        {
            // Skipped when there is no user or the id is not positive; otherwise maps the
            // connection to the user id and renews the subscriptions.
            if (UserObject.MyUser != null && UserObject.MyUser.Id > 0)
            {
                SignalRConnector.AddUserMapping(UserObject.MyUser.Id.ToString());
                UpdateSubscriptions();
            }
        }

        public void Subscribe(int userId, string channel)
        {
            SignalRConnector.Subscribe(userId, channel);
        }

        public void Unsubscribe(int userId, string channel)
        {
            SignalRConnector.Unsubscribe(userId, channel);
        }

        /// <summary>
        /// Example: user 42 in alliance 7 with bases 3 and 5 subscribes to "User42", "Alliance7",
        /// "Base3" and "Base5", plus "World" followed by CurrentWorld when one is set.
        /// </summary>
        public void UpdateSubscriptions()
        {
            if (UserObject.MyUser == null)
                return;

            Subscribe(UserObject.MyUser.Id, "User" + UserObject.MyUser.Id);

            if (UserObject.MyUser.AllianceId > 0)
                Subscribe(UserObject.MyUser.Id, "Alliance" + UserObject.MyUser.AllianceId);

            if (UserObject.MyUser.Bases != null)
            {
                foreach (var playerBase in UserObject.MyUser.Bases)
                {
                    Subscribe(UserObject.MyUser.Id, "Base" + playerBase.Id);
                }
            }

            if (Server.Instance.CurrentWorld != null)
                Subscribe(UserObject.MyUser.Id, "World" + Server.Instance.CurrentWorld);
        }
    }
}
