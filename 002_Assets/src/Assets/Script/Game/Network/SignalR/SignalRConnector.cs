/*
 * Keeps a SignalR hub connection to the game server, sends text payloads through named hub
 * methods, and routes what the server pushes back. Initialize must run first: it creates the hub,
 * the connection and the list of handled event ids, and it registers the three receive handlers
 * once the connection reports connected. Replies on the request-response and queue channels are
 * deserialized into a Response off the main thread and then handed to ClientRequestQueue on the
 * main thread. Pushes on the event channel become SharedEvent objects, pass a duplicate check, and
 * are then queued for EventFacade. The id list is static, so every instance shares it.
 */
using System;
using System.Collections.Generic;
using BestHTTP.SignalR;
using BestHTTP.SignalR.Hubs;
using BestHTTP.SignalR.Messages;
using WelveRix.Network;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Jalberel.Shared.Models.Shared;

namespace Assets.Script.Game.Network.SignalR
{
    public class SignalRConnector
    {

        /// <summary>
        /// Hub method names; the same name is used for sending with Call and for receiving with On,
        /// and replies on the queue channel go through the request-response handler.
        /// </summary>
        private const string RequestResponseConnector = "RequestResponse";
        private const string EventConnector = "Event";
        private const string QueueConnector = "Queue";
        private Hub _hub;
        private Connection _connection;
        /// <summary>
        /// Ids of the most recently handled events, capped at 50 by AddRecievedEventId; it is
        /// static because RecieveEvent is static.
        /// </summary>
        private static List<string> _receivedEventIds;

        public void Initialize(string hostname, string hubname, Action onOpen)
        {
            _receivedEventIds = new List<string>();
            _hub = new Hub(hubname);
            var serverUri = new Uri(hostname);
            _connection = new Connection(serverUri, _hub);
            _connection.Open();
            // Handlers are registered only when the connected callback fires, and onOpen runs
            // after them, so they are in place before the caller's callback.
            _connection.OnConnected += delegate
            {
                Debugger.Info("Connected to SignalR", Debugger.LogCategory.Server);
                _hub.On(RequestResponseConnector, RequestResponseMessage);
                _hub.On(EventConnector, EventMessage);
                _hub.On(QueueConnector, RequestResponseMessage);
                onOpen();
            };
        }

        public void Disconnect()
        {
            _connection.Close();
        }

        public void SendRequestResponse(string data)
        {
            Debugger.Info("SignalR Sending data: "+data, Debugger.LogCategory.Server);
            _hub.Call(RequestResponseConnector, data);
        }

        public void SendQueue(string data)
        {
            Debugger.Info("SignalR Sending data (queued): "+data, Debugger.LogCategory.Server);
            _hub.Call(QueueConnector, data);
        }

        public void AddUserMapping(string data)
        {
            Debugger.Info("SignalR Sending data: "+data, Debugger.LogCategory.Server);
            _hub.Call("AddUserMapping", data);
        }

        private void RequestResponseMessage(Hub onHub, MethodCallMessage methodCallMessage)
        {
            // The first hub argument carries the JSON text of the message.
            var eventMessage = (string)methodCallMessage.Arguments[0];
            try
            {
                // Payloads shorter than six characters are logged and dropped without reaching the
                // request queue.
                if (eventMessage.Length < 6)
                {
                    Debugger.Error("Length: " + eventMessage.Length + ", Count= " + eventMessage, Debugger.LogCategory.Server);
                }
                else
                {
                    // Deserialization is the background step of Util.RunAndReturnOnMain;
                    // DataObject is also turned into a JToken here so ResponseParser can read
                    // DataJToken, which stays null when there is no data.
                    Func<object> backgroundMethod = delegate
                    {
                        Response deserializedResponse = JsonConvert.DeserializeObject<Response>(eventMessage);
                        deserializedResponse.DataJToken = deserializedResponse.DataObject == null ? null : JToken.FromObject(deserializedResponse.DataObject);
                        return deserializedResponse;
                    };
                    // The Response reaches ClientRequestQueue only in the main-thread step.
                    Action<object> mainMethod = delegate(object deserializedResponse)
                    {
                        ClientRequestQueue.RecieveResponse((Response)deserializedResponse);
                    };
                    Util.RunAndReturnOnMain(backgroundMethod, mainMethod);
                }
            }
            catch (Exception ex)
            {
                Debugger.Error("OnMessage exception: " + ex+"\nMessage: "+eventMessage);
            }
        }

        private void EventMessage(Hub onHub, MethodCallMessage methodCallMessage)
        {
            var eventMessage = (string)methodCallMessage.Arguments[0];
            try
            {
                Debugger.Info(new string('=', 10)+" <color=blue>Azure Event Received on Event Connector</color>"+new string('=', 10), Debugger.LogCategory.EventService);

                if (eventMessage.Length < 6)
                {
                    Debugger.Error("Length: " + eventMessage.Length + ", Count= " + eventMessage);
                }
                else
                {
                    // The text is parsed to a JObject first and then mapped onto SharedEvent.
                    JObject parsedObject = JObject.Parse(eventMessage);
                    var sharedEvent = parsedObject.ToObject<SharedEvent>();
                    RecieveEvent(sharedEvent);
                }
            }
            catch (Exception ex)
            {
                Debugger.Error("OnMessage exception: "+ex+"\nMessage: "+eventMessage);
            }
        }

        /// <summary>
        /// Public and static, so it can be called without an instance; it needs Initialize to have
        /// created the id list first.
        /// </summary>
        public static void RecieveEvent(SharedEvent sharedEvent)
        {
            Debugger.Info("EventConnector: Received event "+sharedEvent.Id+" for endpoint: "+sharedEvent, Debugger.LogCategory.EventService);
            // Ids are compared as strings; a repeat of an id still in the list is logged and
            // ignored.
            if (_receivedEventIds.Contains(sharedEvent.Id.ToString()))
            {
                Debugger.Warning("This event has already been received! Not handling.", Debugger.LogCategory.EventService);
                return;
            }
            AddRecievedEventId(sharedEvent.Id.ToString());


            // The event is paired with EventFacade.ExecuteEvent and queued to run on the main
            // thread instead of running here.
            AzureQueueItem eventItem = new AzureQueueItem
            {
                EventAction = EventFacade.ExecuteEvent,
                Event = sharedEvent
            };

            NetworkHandler.AzureQueueHandler.QueueActionItemOnMain(eventItem);
        }

        private static void AddRecievedEventId(string eventId)
        {
            _receivedEventIds.Add(eventId);
            // Keeps only the 50 newest ids: adding the 51st removes the oldest, so an id seen more
            // than 50 events ago passes the duplicate check again.
            if (_receivedEventIds.Count > 50)
            {
                _receivedEventIds.RemoveAt(0);
            }
        }

        public bool IsConnected()
        {
            return _connection.State == ConnectionStates.Connected;
        }

        public void Subscribe(int userId, string channel)
        {
            Debugger.Info("SignalR Subscribing to topic "+channel, Debugger.LogCategory.Server);
            // Topic subscription is a server hub call that takes the user id and the channel name.
            _hub.Call("SubscribeTopic", userId, channel);
        }

        public void Unsubscribe(int userId, string channel)
        {
            Debugger.Info("SignalR Unsubscribing from topic "+channel, Debugger.LogCategory.Server);
            _hub.Call("UnSubscribeTopic", userId, channel);
        }
    }
}
