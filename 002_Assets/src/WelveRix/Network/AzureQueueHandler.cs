/*
 * Runs network work and callbacks on Unity's main thread, and sends server requests in order with
 * retries. ClientRequestQueue stamps each request and keeps queued requests in a list that it
 * sends one at a time. It tracks sent requests in a waiting list and arms a one-shot timer per
 * send, which resends until the retry table runs out. Callbacks that must touch the game are
 * wrapped in AzureQueueItem and pushed to the AzureQueueHandler, whose Update drains them on the
 * main thread. Replies come back through RecieveResponse, which picks a callback, maps temporary
 * ids of POSTed resources to server ids and releases the next queued request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WelveRix.Network;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Jalberel.Shared;
using Jalberel.Shared.Enums;
using Jalberel.Shared.Extensions;
using Jalberel.Shared.Models.Dto;
using Jalberel.Shared.Models.Shared;
using UnityEngine;
using System.Net;
using System.Threading;
using Timer = System.Threading.Timer;

/// <summary>
/// Lock-guarded FIFO of AzureQueueItem that any thread fills through QueueActionItemOnMain and that
/// Update executes on the main thread, one item per tick of about 0.1 seconds; the ManualResetEvent
/// is set while items are pending, so Update skips the lock when nothing is queued.
/// </summary>
public class AzureQueueHandler : MonoBehaviour, IDisposable
{
    [ThreadStatic]
    internal static AzureQueueHandler currentThreadUtility;
    protected static AzureQueueHandler mainThreadUtility;
    /// <summary>
    /// Seconds accumulated since the last processed item; it only grows while the event is set.
    /// </summary>
    float _processActionTimer = 0;
    float _processActionTimerStep = 0.1f;

    protected Queue<AzureQueueItem> actionList = new Queue<AzureQueueItem>();
    protected object actionListLockObject = new object();
    protected ManualResetEvent m_MRE = new ManualResetEvent(false);

    public int ActionCount
    {
        get
        {
            lock (actionListLockObject)
            {
                return actionList.Count;
            }
        }
    }
    /// <summary>
    /// WaitOne(0) tests the event without blocking. At 60 fps deltaTime is about 0.0167, so the sum
    /// first exceeds 0.1 on the seventh frame, giving roughly eight or nine items per second rather
    /// than the whole queue at once.
    /// </summary>
    public void Update()
    {
        if (m_MRE.WaitOne(0))
        {
            _processActionTimer += Time.deltaTime;
            if (_processActionTimer > _processActionTimerStep)
            {
                // Resetting to zero instead of subtracting the step drops the overshoot, so two
                // items are never run closer together than the step.
                _processActionTimer = 0;
                ProcessNextAction();
            }
        }
    }

    public void QueueActionItemOnMain(AzureQueueItem azureQueueItem)
    {
        AddAction(azureQueueItem);
    }

    /// <summary>
    /// Dequeues under the lock but runs the item outside it, so other threads can keep enqueueing
    /// while a callback runs. Returns false only when nothing was waiting.
    /// </summary>
    public bool ProcessNextAction()
    {
        AzureQueueItem work;
        lock (actionListLockObject)
        {
            if (actionList.Count == 0)
                return false;

            work = actionList.Dequeue();
        }

        ProcessSingleAction(work);
        // Resets the event only once the queue is empty. The check and Reset hold the lock AddAction
        // enqueues under, so an item added meanwhile is counted here or sets the event after it.
        lock (actionListLockObject)
        {
            if (actionList.Count == 0)
                m_MRE.Reset();
        }
        return true;
    }

    private void ProcessSingleAction(AzureQueueItem azureQueueItem)
    {
        azureQueueItem.Execute();
    }

    /// <summary>
    /// The event is set after the enqueue and stays set until ProcessNextAction finds the queue
    /// empty, which is what lets Update start polling.
    /// </summary>
    private void AddAction(AzureQueueItem azureQueueItem)
    {
        lock (actionListLockObject)
        {
            actionList.Enqueue(azureQueueItem);
        }

        m_MRE.Set();
    }

    protected virtual void Dispose(bool disposing)
    {
        if (disposing)
        {

        }
    }
    ~AzureQueueHandler()
    {
        Dispose(false);
    }
    public void Dispose()
    {
        Dispose(true);
        // Suppressing finalization stops the finalizer from calling Dispose(false) again after an
        // explicit Dispose.
        GC.SuppressFinalize(this);
    }
}

/// <summary>
/// Unit of work for AzureQueueHandler. Execute runs one delegate chosen by priority: ThreadAction
/// with ThreadParameter, then EventAction with Event, then ItemAction when Response is null,
/// otherwise ItemPayloadAction with Response. Setting Response moves an item onto the payload path,
/// as DisplayConnectionFailed does with an empty Response.
/// </summary>
public class AzureQueueItem
{
    public Action ItemAction;

    public Action<Response> ItemPayloadAction;

    public Response Response;

    public Action<SharedEvent> EventAction;

    public SharedEvent Event;

    public Action<object> ThreadAction;

    public object ThreadParameter;

    /// <summary>
    /// A null delegate in the chosen branch does nothing rather than falling through to a lower
    /// one; for example, an item with a Response but no ItemPayloadAction, as after a 505 reply,
    /// executes nothing.
    /// </summary>
    public void Execute()
    {
        if (ThreadAction != null)
            ThreadAction(ThreadParameter);
        else if (EventAction != null)
        {
            EventAction(Event);
        }
        else if(Response == null)
        {
            if (ItemAction != null)
                ItemAction();
        }
        else
        {
            if (ItemPayloadAction != null)
                ItemPayloadAction(Response);
        }
    }
}

namespace WelveRix.Network
{
    /// <summary>
    /// Server reply extended with its raw JSON data and the client queue entry it answers, which
    /// RecieveResponse attaches before any callback runs.
    /// </summary>
    public class Response : ClientResponse
    {
        public JToken DataJToken;

        public ClientQueueItem QueueItem;
    }
}

/// <summary>
/// Client-side record of one sent request: its callbacks, its retry timer, its send time, and a
/// TempUniqueId equal to minus its request id, which later requests can put in their endpoint
/// before the server has assigned the real id.
/// </summary>
public class ClientQueueItem
{
    public int TempUniqueId;

    public object PassedOnObject;

    public Action<Response> SuccessAction;

    public Action<Response> FailureAction;

    public DateTime SendTime;

    public Timer Timer;

    public ClientRequest Request;
}

/// <summary>
/// All state is static and shared by calling threads, retry timers and the response handler; every
/// public entry point except Initialize takes _queueLock, and so do the timer callbacks.
/// </summary>
public class ClientRequestQueue
{
    /// <summary>
    /// Maps a POST's negative temp id to the integer id the server returned for it; filled in
    /// RemoveQueueItem and read by ReplaceTempIds.
    /// </summary>
    private static Dictionary<int, int> TempIdMatcher = new Dictionary<int, int>();

    private static int _nextRequestId;

    private static List<ClientQueueItem> _requestQueue;

    private static List<ClientQueueItem> _requestsWaitingForResponse;

    /// <summary>
    /// True from when CheckQueue sends the queue head until RemoveQueueItem removes it after a 200
    /// or 201, so queued requests go out strictly one at a time.
    /// </summary>
    private static bool _isWaitingForQueueResponse;

    private static readonly object _queueLock = new object();

    /// <summary>
    /// Resets ids, mappings and both lists; NetworkHandler calls it on the first connection,
    /// alongside queuing game initialization.
    /// </summary>
    public static void Initialize()
    {
        _nextRequestId = 1;
        TempIdMatcher.Clear();
        _requestQueue = new List<ClientQueueItem>();
        _requestsWaitingForResponse = new List<ClientQueueItem>();
        _isWaitingForQueueResponse = false;
    }

    /// <summary>
    /// Drops queued requests and the waiting flag but leaves the waiting list and its timers
    /// untouched.
    /// </summary>
    public static void Clear()
    {
        lock (_queueLock)
        {
            _requestQueue.Clear();
            _isWaitingForQueueResponse = false;
        }
    }

    /// <summary>
    /// Example: after a POST with temp id -7 returned 1234, the endpoint "/1/base/-7/units" splits
    /// into "1", "base", "-7" and "units". Only "-7" contains a dash and parses to a non-zero
    /// value, so SetResourceId(-7, 1234) is called. Parts that fail to parse yield 0 and are
    /// skipped.
    /// </summary>
    private static void ReplaceTempIds(ClientRequest request)
    {
        // If resource id is set, we're good
        if (request.IsResourceIdSet())
            return;

        // Split request endpoint into parts
        var endpointParts = request.Endpoint.Substring(1).Split(new[] { "/" }, StringSplitOptions.None);

        foreach (var part in endpointParts)
        {
            if (!part.Contains("-")) continue;

            int partInt;
            int.TryParse(part, out partInt);

            if (partInt == 0) continue;

            // Replace temp id of any parts of the endpoint path that match a client side generated id
            if (TempIdMatcher.ContainsKey(partInt))
            {
                Debugger.Info("Replacing tempId " + partInt + " with " + TempIdMatcher[partInt] + " for request " + request.Id, Debugger.LogCategory.Server);

                // Store the new resource ID
                request.SetResourceId(partInt, TempIdMatcher[partInt]);
            }
        }
    }

    /// <summary>
    /// Stamps the request with a versioned endpoint, session hash, id and send time, then appends
    /// it to the ordered queue or sends it at once. Returns the negative temp id so callers can
    /// refer to the resource before it exists. Throws AuthenticationException when a session is
    /// required and none is held; the id counter is then not advanced, but Endpoint has already
    /// been prefixed.
    /// </summary>
    public static int AddItem(ClientRequest request, Action<Response> successAction, Action<Response> failureAction = null, object passedOnObject = null)
    {
        lock (_queueLock)
        {
            if (_requestQueue == null)
            {
                _requestQueue = new List<ClientQueueItem>();
                _requestsWaitingForResponse = new List<ClientQueueItem>();
            }

            // Set https:://host/api/{version}/endpoint
            request.Endpoint = "/" + GameSettings.LatestApiVersion.Major + request.Endpoint;

            // Set to the current session hash
            request.SessionHash = Server.Instance.SessionHash;

            // Set the request ID
            request.Id = _nextRequestId;

            // Set time sent
            request.TimeSent = Server.TimeStampMs;

            if (string.IsNullOrEmpty(request.SessionHash) && request.RequiresSession)
            {
                Debugger.Error("No valid session to send this request.", Debugger.LogCategory.Server);
                throw new System.Security.Authentication.AuthenticationException("No valid session to send this request.");
            }

            // Request id 7 gives temp id -7, which keeps it apart from positive server ids and
            // lets ReplaceTempIds spot it by its dash.
            ClientQueueItem queueItem = new ClientQueueItem
            {
                TempUniqueId = -_nextRequestId,
                SuccessAction = successAction,
                FailureAction = failureAction,
                PassedOnObject = passedOnObject,
                SendTime = DateTime.Now,
                Request = request
            };

            _nextRequestId++;

            // Add to queue unless MustBeQueued is false
            if (request.MustBeQueued) _requestQueue.Add(queueItem);

            // Unqueued requests skip the ordering but still enter the waiting list in
            // TrySendToAzureQueue, which holds back the queue head until they are answered.
            if (request.MustBeQueued)
                CheckQueue();
            else
            {
                TrySendToAzureQueue(queueItem);
            }

            return queueItem.TempUniqueId;
        }
    }

    /// <summary>
    /// Sends only the head of the queue, and only when no queued send is outstanding and the
    /// waiting list is empty; it runs on each queued AddItem and after most handled responses.
    /// </summary>
    private static void CheckQueue()
    {
        var isQueueAvailable = !_isWaitingForQueueResponse;

        //  If there's anything in the queue...
        if ((_requestQueue.Count > 0 && isQueueAvailable && _requestsWaitingForResponse.Count == 0))
        {
            _isWaitingForQueueResponse = true;

            TrySendToAzureQueue(_requestQueue.First());
        }
    }

    /// <summary>
    /// Sends or resends one item: registers it as awaiting a reply, swaps in known server ids,
    /// enforces the retry limit, arms the next timeout, then sends or triggers a reconnect.
    /// RetryCount counts sends already made. With three timeouts configured, sends happen at counts
    /// 0, 1 and 2 using timeouts [0], [1] and [2]; when the third fires at count 3, the failure is
    /// shown instead.
    /// </summary>
    private static void TrySendToAzureQueue(ClientQueueItem queueItem)
    {
        // Contains prevents duplicate entries when a retry timer resends the same item.
        if (!_requestsWaitingForResponse.Contains(queueItem))
            _requestsWaitingForResponse.Add(queueItem);

        var request = queueItem.Request;

        ReplaceTempIds(request);

        Debugger.Info("Queueing request " + request.Id + ": " + request.Method.ToString().ToUpper()
            + " " + request.Endpoint + " (Attempt: " + request.RetryCount + ")", Debugger.LogCategory.Server);

        // we limited retries for the connections now
        if (request.RetryCount > 0)
        {
            // Returns before arming a new timer, so retries stop here and the item stays in the
            // waiting list.
            if (request.RetryCount == ClientSettings.RequestTimeoutPerRetry.Count)
            {
                DisplayConnectionFailed();
                return;
            }
            else
            {
                Debugger.Warning("No response for request " + request.Id + " in " +
                    ClientSettings.RequestTimeoutPerRetry[request.RetryCount - 1] + " seconds, trying again and waiting " + ClientSettings.RequestTimeoutPerRetry[request.RetryCount] + "s", Debugger.LogCategory.Server);
            }
        }

        // Set the timer
        SetRetryTimerForQueueRequest(queueItem);

        // Check websocket status and reconnect if needed
        if (NetworkHandler.Instance.IsConnected())
        {
            Debugger.Info("Connection is open, sending to azure", Debugger.LogCategory.Server);
            // Send the request to the azure queueing system if available
            SendToAzureQueue(request);
        }
        else
        {
            // While disconnected nothing is sent, but the timer is already armed and the count
            // still increments, so the next timeout retries after the reconnect attempt.
            Debugger.Info("Websocket is closed, trying to reconnect", Debugger.LogCategory.Server);
            NetworkHandler.Instance.ReConnect();
        }

        // Incremented after the timer was armed, so that timer used the timeout for the attempt
        // just made.
        request.RetryCount++;
    }

    /// <summary>
    /// Reports on the main thread: the empty Response sends AzureQueueItem.Execute down the payload
    /// path, showing a fatal error that is also displayed in production.
    /// </summary>
    private static void DisplayConnectionFailed()
    {
        Debugger.Error("Could not connect to the server", Debugger.LogCategory.Server);
        
        AzureQueueItem action = new AzureQueueItem { Response = new Response(), ItemPayloadAction = ClientRequestQueue.RequestFailed("Could not communicate with the server", true, true) };
        NetworkHandler.AzureQueueHandler.QueueActionItemOnMain(action);
    }

    /// <summary>
    /// Sets the retry timer for the request at RequestTimeoutPerRetry[retryCount]
    /// </summary>
    private static void SetRetryTimerForQueueRequest(ClientQueueItem queueItem)
    {
        // Fires once, with no period; the callback runs on a thread-pool thread and touches the
        // static lists under the queue lock.
        queueItem.Timer = new Timer(obj =>
        {
            // The firing timer is disposed because it will not fire again and TrySendToAzureQueue
            // arms a new one.
            lock (_queueLock)
            {
                if (queueItem.Timer != null)
                    queueItem.Timer.Dispose();

                TrySendToAzureQueue(queueItem);
            }
        }, null, ClientSettings.RequestTimeoutPerRetry[queueItem.Request.RetryCount] * 1000, Timeout.Infinite);
    }

    /// <summary>
    /// Refuses to send while the resource id is unresolved and only logs; the armed retry timer
    /// tries again, by which time ReplaceTempIds may have resolved it. Serialization goes through
    /// Util.RunAndReturnOnMain, and its callback wraps the hub call in an AzureQueueItem so it runs
    /// from AzureQueueHandler.Update.
    /// </summary>
    private static void SendToAzureQueue(ClientRequest request)
    {
        if (!request.IsResourceIdSet())
        {
            Debugger.Error("Resource ID for request " + request.Id + " " + request.Method.GetDescription()
                 + " " + request.Endpoint + " has not been set! Should wait for response from previous request before sending", Debugger.LogCategory.Server);
            return;
        }
        Func<object> asyncAction = () => JsonConvert.SerializeObject(request);
        Action<object> successAction = (serializedRequest) =>
        {
            string jsonAzureRequest = (string)serializedRequest;
            Action azureAction;
            // Queued requests use the connector's queue call and the rest its request-response
            // call, through NetworkHandler.QueueRequest and SendRequest.
            if (request.MustBeQueued)
            {
                azureAction = () =>
                {
                    NetworkHandler.Instance.QueueRequest(jsonAzureRequest);
                };
            }
            else
            {
                azureAction = () =>
                {
                    NetworkHandler.Instance.SendRequest(jsonAzureRequest);
                };
            }
            AzureQueueItem action = new AzureQueueItem { ItemAction = azureAction };
            NetworkHandler.AzureQueueHandler.QueueActionItemOnMain(action);


            Debugger.Info(
                string.Format("<b>Sending request {0}</b>{1}Endpoint: {2}{1}{3}", request.Id, Environment.NewLine,
                    request.Method.GetDescription() + " " + request.Endpoint, jsonAzureRequest), Debugger.LogCategory.Request);

        };
        Util.RunAndReturnOnMain(asyncAction, successAction);
    }

    /// <summary>
    /// Matches the reply to its item by RequestId and drops it from the waiting list. It then picks
    /// a callback by status code and queues it for the main thread before releasing the next queued
    /// request. A reply with no match gets a blank ClientQueueItem, so no success callback is found
    /// and RemoveQueueItem leaves the queue alone.
    /// </summary>
    public static void RecieveResponse(Response response)
    {
        lock (_queueLock)
        {
            Server.InitializeServerTimeStamp(response.ServerTime);

            var item = GetResponseQueuedItem((int)response.RequestId);

            _requestsWaitingForResponse.Remove(item);

            response.QueueItem = item;

            // Prepare a main thread action
            var azureQueueItemOnMain = new AzureQueueItem { Response = response };

            if (!Debugger.Publish)
            {
                Debugger.Info(
                (string.Format("<b>Response for request {0}: {2}</b> in {3}{1}{4}", response.RequestId, Environment.NewLine,
                    (int)response.Code + " " + response.Message, (int)(DateTime.Now - item.SendTime).TotalMilliseconds + "ms total (" + response.TimeTaken + "ms processing)",
                JsonConvert.SerializeObject(response.DataJToken))), Debugger.LogCategory.Response);
            }
       

            // Only 200 and 201 advance the ordered queue; other codes leave the queue head and the
            // waiting flag in place.
            switch (response.Code)
            {
                // All good. Do the stuff you wanna do!
                case HttpStatusCode.OK: // 200, only GET requests return data
                    azureQueueItemOnMain.ItemPayloadAction = response.QueueItem.SuccessAction;
                    RemoveQueueItem(response);
                    break;
                case HttpStatusCode.Created: // 201
                    azureQueueItemOnMain.ItemPayloadAction = response.QueueItem.SuccessAction;
                    RemoveQueueItem(response);
                    break;

                // Not authorized, send to login screen
                case HttpStatusCode.Unauthorized: // 401
                    Debugger.Warning("Unauthorized, not logged in", Debugger.LogCategory.Server);
                    // Clearing SessionHash makes later AddItem calls throw for requests that
                    // require a session.
                    Server.Instance.SessionHash = null;
                    azureQueueItemOnMain.ItemPayloadAction = RequestFailed(LanguageManager.getText(2826), true, true);
                    break;

                // Returns before the timer is disposed and before anything is queued, so the retry
                // timer still resends the request, putting it back on the waiting list.
                case HttpStatusCode.RequestTimeout: // 408

                    // If request times out client side
                    Debugger.Warning("Request " + response.RequestId + " timed out (" + response.Message + ")", Debugger.LogCategory.Server);

                    return;

                // No callback is set, so the queued item, having a Response but no payload action,
                // does nothing.
                case HttpStatusCode.HttpVersionNotSupported: // 505
                    JalberelGame.Instance.UpdateGame();
                    break;

                // Something went wrong server side
                default:
                    if (response.QueueItem.Request != null)
                        Debugger.LogResult(response.QueueItem.Request.RequestType, "Request failed: " + response.Code + " " + Enum.GetName(typeof(HttpStatusCode), response.Code) +
                            " - " + response.Message, Debugger.DebugLevel.Error, Debugger.LogCategory.Server);

                    // Use the action if set, otherwise simply log a generic error message
                    azureQueueItemOnMain.ItemPayloadAction = response.QueueItem.FailureAction ?? RequestFailed("An error occurred: " + response.Message, true);
                    break;
            }

            // Dispose the timer, the server responded
            if (item.Timer != null)
                item.Timer.Dispose();



            // Queue anything that needs to run on main
            NetworkHandler.AzureQueueHandler.QueueActionItemOnMain(azureQueueItemOnMain);

            // Reached for every code except 408, so the next queued request goes out once the
            // waiting list is empty.
            CheckQueue();
        }
    }

    /// <summary>
    /// Searches the waiting list first, then the ordered queue, and returns a blank item rather
    /// than null so callers can read its fields.
    /// </summary>
    private static ClientQueueItem GetResponseQueuedItem(int id)
    {
        // Check the second queue first, matching the response id
        var item = _requestsWaitingForResponse.FirstOrDefault(x => x.Request.Id == id);

        // If nothing is found
        if (item == null)
        {
            item = _requestQueue.FirstOrDefault(x => x.Request.Id == id);

            if (item == null)
            {
                Debugger.Error("Response not found in client queues: " + id, Debugger.LogCategory.Server);
                return new ClientQueueItem();
            }
        }

        return item;
    }

    /// <summary>
    /// Removes the queue head rather than a searched match, since CheckQueue only ever sends the
    /// head. It does nothing unless a queued send is outstanding and some queued request has this
    /// id. For a POST the response data must be the new integer id: temp id -7 with data 1234
    /// stores -7 mapped to 1234.
    /// </summary>
    private static void RemoveQueueItem(Response response)
    {
        if (!_isWaitingForQueueResponse || _requestQueue.All(x => x.Request.Id != response.RequestId))
            return;

        var item = _requestQueue.First();
        _requestQueue.RemoveAt(0);

        var tempId = item.TempUniqueId;
        if (item.Request.Method == RequestMethod.Post)
        {
            int key = (int)response.DataJToken;
            TempIdMatcher.Add(tempId, key);
            Debugger.Info("Setting tempId " + tempId + " to " + key, Debugger.LogCategory.Server);
        }

        // Clearing the flag lets the CheckQueue at the end of RecieveResponse send the next item.
        _isWaitingForQueueResponse = false;
    }

    /// <summary>
    /// The returned callback ignores the response and shows the message through the game;
    /// displayMessageInProduction defaults to false.
    /// </summary>
    public static Action<Response> RequestFailed(string message, bool isFatal, bool displayMessageInProduction = false)
    {
        return (response) =>
        {
            JalberelGame.Instance.DisplayError(message, isFatal, displayMessageInProduction);
        };
    }
}
