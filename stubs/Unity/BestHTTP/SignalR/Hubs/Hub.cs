// Stand-in for BestHTTP.SignalR.Hubs' Hub (outside Unity asset): only what the game's scripts call.
using System;
using System.Collections.Generic;
using BestHTTP.SignalR.Messages;

namespace BestHTTP.SignalR.Hubs
{
    public delegate void OnMethodCallCallbackDelegate(Hub hub, MethodCallMessage methodCall);

    public sealed class Hub
    {
        private readonly Dictionary<string, OnMethodCallCallbackDelegate> _callbacks =
            new Dictionary<string, OnMethodCallCallbackDelegate>(StringComparer.OrdinalIgnoreCase);

        public Hub(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public Connection Connection { get; internal set; }

        /// <summary>Sets the callback for calls the server makes to this hub's method.</summary>
        public void On(string method, OnMethodCallCallbackDelegate callback)
        {
            _callbacks[method] = callback;
        }

        /// <summary>Sends a call to the server; false (and dropped) when not connected.</summary>
        public bool Call(string method, params object[] args)
        {
            if (Connection == null)
            {
                return false;
            }

            return Connection.SendCall(this, method, args ?? new object[0]);
        }

        internal void Receive(MethodCallMessage message)
        {
            OnMethodCallCallbackDelegate callback;
            if (_callbacks.TryGetValue(message.Method, out callback) && callback != null)
            {
                callback(this, message);
            }
        }
    }
}
