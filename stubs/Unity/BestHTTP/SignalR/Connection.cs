// Stand-in for BestHTTP.SignalR's Connection (outside Unity asset): only what the game's scripts call.
// It reaches an in-process server registered in InProcessServers by the Uri's host, never the network.
using System;
using BestHTTP.SignalR.Hubs;
using BestHTTP.SignalR.Messages;

namespace BestHTTP.SignalR
{
    /// <summary>
    /// The library's ConnectionStates also has Authenticating, Connecting and Reconnecting. This
    /// stub has none of them, so a connection here only goes Initial, Negotiating, then Connected
    /// or Closed, and never reconnects by itself.
    /// </summary>
    public enum ConnectionStates
    {
        Initial,
        Negotiating,
        Connected,
        Closed
    }

    public delegate void OnConnectedDelegate(Connection connection);

    public delegate void OnClosedDelegate(Connection connection);

    public delegate void OnErrorDelegate(Connection connection, string error);

    public delegate void OnStateChanged(Connection connection, ConnectionStates oldState, ConnectionStates newState);

    public sealed class Connection
    {
        private int _openAttempt;

        public Connection(Uri serverUri, params Hub[] hubs)
        {
            Uri = serverUri ?? throw new ArgumentNullException("serverUri");
            Hubs = hubs ?? new Hub[0];
            foreach (var hub in Hubs)
            {
                hub.Connection = this;
            }

            State = ConnectionStates.Initial;
        }

        public event OnConnectedDelegate OnConnected;

        public event OnClosedDelegate OnClosed;

        public event OnErrorDelegate OnError;

        public event OnStateChanged OnStateChanged;

        public Uri Uri { get; }

        public Hub[] Hubs { get; }

        public ConnectionStates State { get; private set; }

        internal HubConnectionContext Context { get; private set; }

        private IInProcessHub Server { get; set; }

        /// <summary>
        /// Starts connecting; the outcome (OnConnected, or OnError then OnClosed) comes on the next
        /// HTTPManager.OnUpdate, so handlers added right after Open still run.
        /// </summary>
        public void Open()
        {
            if (State != ConnectionStates.Initial && State != ConnectionStates.Closed)
            {
                return;
            }

            HTTPManager.EnsureRunner();
            SetState(ConnectionStates.Negotiating);
            int attempt = ++_openAttempt;
            IInProcessHub server = InProcessServers.Find(Uri.Host);
            HTTPManager.RunOnUpdate(() =>
            {
                if (attempt != _openAttempt || State != ConnectionStates.Negotiating)
                {
                    return;
                }

                // An unregistered host fails on the next update, with no retry: OnError, then
                // OnClosed, and State is already Closed when both run.
                if (server == null)
                {
                    SetState(ConnectionStates.Closed);
                    OnError?.Invoke(this, "No server answers at " + Uri.Host + ".");
                    OnClosed?.Invoke(this);
                    return;
                }

                Server = server;
                Context = new HubConnectionContext(this);
                SetState(ConnectionStates.Connected);
                OnConnected?.Invoke(this);
            });
        }

        public void Close()
        {
            if (State == ConnectionStates.Closed)
            {
                return;
            }

            _openAttempt++;
            Context = null;
            Server = null;
            SetState(ConnectionStates.Closed);
            OnClosed?.Invoke(this);
        }

        internal bool SendCall(Hub hub, string method, object[] args)
        {
            if (State != ConnectionStates.Connected || Server == null)
            {
                return false;
            }

            try
            {
                Server.OnCall(Context, hub.Name, method, (object[])args.Clone());
                return true;
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogException(ex);
                OnError?.Invoke(this, "Hub call " + hub.Name + "." + method + " failed: " + ex.Message);
                return false;
            }
        }

        internal void DeliverPush(string hubName, string method, object[] args)
        {
            foreach (var hub in Hubs)
            {
                if (string.Equals(hub.Name, hubName, StringComparison.OrdinalIgnoreCase))
                {
                    hub.Receive(new MethodCallMessage(hub.Name, method, args));
                }
            }
        }

        private void SetState(ConnectionStates newState)
        {
            ConnectionStates oldState = State;
            State = newState;
            if (oldState != newState)
            {
                OnStateChanged?.Invoke(this, oldState, newState);
            }
        }
    }
}
