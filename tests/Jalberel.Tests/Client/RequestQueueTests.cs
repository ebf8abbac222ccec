/*
 * Runs the client's request path against `HubDouble` through a `ClientScene`. xUnit makes a new
 * instance per test, so each test gets its own connected scene. `ClientRequestQueue.AddItem` sends
 * a request, and the double records it as a "RequestResponse" call. The test answers with `Reply`,
 * then pumps frames until a callback, the error overlay or a resend shows the result. Other tests
 * call the login parser and `SignalRConnector.RecieveEvent` directly. `Dispose` tears the scene
 * down and clears `MessageHub`.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Authentication;
using Assets.Script.Game.Network.SignalR;
using Assets.Script.Utility.Messaging.MessageTypes;
using Jalberel.Shared.ApiRequests;
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;
using Jalberel.Shared.Models.Shared;
using Newtonsoft.Json.Linq;
using UnityEngine;
using WelveRix.Network;
using Xunit;

namespace Jalberel.Tests.Client
{
    /// <summary>ClientRequestQueue, the login parser and event intake, over the SignalR stand-in.</summary>
    public sealed class RequestQueueTests : IDisposable
    {
        /// <summary>
        /// Built once per test instance: a connected client with its own `HubDouble`.
        /// </summary>
        private readonly ClientScene _scene = new ClientScene();
        /// <summary>
        /// The queue's success and failure callbacks append here, so tests can count the calls.
        /// </summary>
        private readonly List<Response> _succeeded = new List<Response>();
        private readonly List<Response> _failed = new List<Response>();

        public void Dispose()
        {
            // Two tests create a `MessageHub`, and clearing it keeps it from leaking into the next
            // test.
            MessageHub.Instance = null;
            _scene.Dispose();
        }

        /// <summary>
        /// Waits for exactly one recorded request and returns it parsed, so later code can read its
        /// `Id` to answer it.
        /// </summary>
        private JObject Send(ClientRequest request)
        {
            ClientRequestQueue.AddItem(request, _succeeded.Add, _failed.Add);
            Assert.True(ClientScene.Pump(() => _scene.Server.Requests.Count == 1), "request not sent");
            return _scene.Server.Requests[0];
        }

        [Fact]
        public void Ok_reply_reaches_the_success_callback_with_its_data()
        {
            Server.Instance.SessionHash = "hash-1";
            JObject sent = Send(new GetGameWorldsRequest());
            Assert.Equal("/1/worlds", (string)sent["Endpoint"]);
            Assert.Equal("hash-1", (string)sent["SessionHash"]);

            // The reply carries the request's `Id` so the queue can match it. `Reply` returns the
            // reply's `ServerTime` in ms.
            double serverTime = _scene.Server.Reply((int)sent["Id"], HttpStatusCode.OK, new[] { new { Id = "eu1" } });

            Assert.True(ClientScene.Pump(() => _succeeded.Count == 1));
            Assert.Equal("eu1", (string)_succeeded[0].DataJToken[0]["Id"]);
            Assert.Equal((int)sent["Id"], _succeeded[0].QueueItem.Request.Id);
            // The client's timestamp is in seconds. A `ServerTime` of 2,000,010,000,000 ms, for
            // example, expects about 2,000,010,000 s, from 1 s below up to 60 s above.
            Assert.InRange(Server.TimeStamp, (int)(serverTime / 1000) - 1, (int)(serverTime / 1000) + 60);
            Assert.Empty(_failed);
            Assert.Empty(EngineLoop.LoggedExceptions);
        }

        [Fact]
        public void Error_reply_reaches_the_failure_callback()
        {
            JObject sent = Send(new GetGameWorldsRequest());
            _scene.Server.Reply((int)sent["Id"], HttpStatusCode.InternalServerError);

            Assert.True(ClientScene.Pump(() => _failed.Count == 1));
            Assert.Equal(HttpStatusCode.InternalServerError, _failed[0].Code);
            Assert.Empty(_succeeded);
            // A failure the callback receives leaves the error overlay hidden.
            Assert.Null(_scene.ErrorText);
        }

        [Fact]
        public void Error_reply_to_a_request_the_queue_does_not_hold_shows_the_error()
        {
            JObject sent = Send(new GetGameWorldsRequest());
            // `Id` + 1 matches nothing in the queue.
            double serverTime = _scene.Server.Reply((int)sent["Id"] + 1, HttpStatusCode.InternalServerError);

            // Waits until the client has taken the reply in before looking for the overlay.
            Assert.True(ClientScene.PumpUntilReplyHandled(serverTime));
            Assert.True(ClientScene.Pump(() => _scene.ErrorText != null));
            Assert.Empty(EngineLoop.LoggedExceptions);
        }

        [Fact]
        public void Unauthorized_reply_clears_the_session_and_shows_the_fatal_error()
        {
            Server.Instance.SessionHash = "hash-1";
            JObject sent = Send(new GetVersionRequest());
            _scene.Server.Reply((int)sent["Id"], HttpStatusCode.Unauthorized);

            // The overlay text is language entry 2826, which `ClientScene` loads as "Session
            // expired".
            Assert.True(ClientScene.Pump(() => _scene.ErrorText != null));
            Assert.Equal("Session expired", _scene.ErrorText);
            // An Unauthorized reply also clears the session and disconnects, and it calls neither
            // callback.
            Assert.Null(Server.Instance.SessionHash);
            Assert.False(NetworkHandler.Instance.IsConnected());
            Assert.Empty(_succeeded);
            Assert.Empty(_failed);
        }

        // A 408 leaves the request to its retry timer. RetryCount 1 picks the timer's 10 s wait
        // (the first wait is 30 s), so this case takes about 10 s.
        [Fact]
        public void Timeout_reply_calls_neither_callback_and_the_retry_timer_sends_the_request_again()
        {
            JObject sent = Send(new GetGameWorldsRequest { RetryCount = 1 });
            double serverTime = _scene.Server.Reply((int)sent["Id"], HttpStatusCode.RequestTimeout);
            Assert.True(ClientScene.PumpUntilReplyHandled(serverTime));
            // Extra frames make sure no late callback follows the 408.
            EngineLoop.RunFrames(10);
            Assert.Empty(_succeeded);
            Assert.Empty(_failed);

            // 13 s covers the 10 s retry wait.
            Assert.True(ClientScene.Pump(() => _scene.Server.Requests.Count == 2, 13));
            // The resend keeps the request's `Id`.
            Assert.Equal((int)sent["Id"], (int)_scene.Server.Requests[1]["Id"]);
            _scene.Server.Reply((int)sent["Id"], HttpStatusCode.OK, 5);
            Assert.True(ClientScene.Pump(() => _succeeded.Count == 1));
            Assert.Empty(_failed);
        }

        // The retry timer's first wait is 30 s (ClientSettings.RequestTimeoutPerRetry, internal);
        // this is the step its last firing takes: with all 3 retries used, nothing is sent again
        // and the connection failure is shown.
        [Fact]
        public void Request_with_its_retries_used_up_shows_the_connection_failure()
        {
            ClientRequestQueue.AddItem(new GetGameWorldsRequest { RetryCount = 3 }, _succeeded.Add, _failed.Add);

            Assert.True(ClientScene.Pump(() => _scene.ErrorText != null));
            Assert.Equal("Could not communicate with the server", _scene.ErrorText);
            Assert.False(NetworkHandler.Instance.IsConnected());
            // With its retries used up, the request is never sent.
            Assert.Empty(_scene.Server.Requests);
        }

        [Fact]
        public void Request_needing_a_session_is_refused_without_one()
        {
            // No session hash is set in this scene, so `AddItem` throws before anything is queued.
            Assert.Throws<AuthenticationException>(() =>
                ClientRequestQueue.AddItem(new GetVersionRequest(), _succeeded.Add, _failed.Add));
            // `done` is never true, so this runs the full 0.3 s, time enough for a wrongly queued
            // send to show up.
            ClientScene.Pump(() => false, 0.3);
            Assert.Empty(_scene.Server.Requests);
        }

        [Fact]
        public void Login_stores_the_user_and_maps_it_for_events()
        {
            var response = new Response { DataJToken = JObject.FromObject(new { Hash = "h-9", UserId = 42, IsNew = false }) };

            // `Login` returns the hash, stores the user and registers the user with the hub
            // double.
            Assert.Equal("h-9", ResponseParser.Login(response));
            Assert.Equal(42, UserObject.MyUser.Id);
            // The mapping takes the user id as a string, and the topic name is "User" followed by
            // the id.
            Assert.Equal("42", _scene.Server.Calls("AddUserMapping").Single()[0]);
            Assert.Contains(_scene.Server.Calls("SubscribeTopic"), a => (string)a[1] == "User42");
        }

        [Fact]
        public void Repeated_event_id_is_dropped_and_a_new_one_handled()
        {
            MessageHub.Instance = null;
            new GameObject("MessageHub").AddComponent<MessageHub>();
            var handled = new List<int>();
            // Records the id that `Data` carries, to tell the two events apart.
            MessageHub.Instance.Subscribe<TinyInviteRequestMessage>(m => handled.Add(m.Messages[0].Id));
            SharedEvent Invite(string id, int requestId) => new SharedEvent
            {
                Id = id, Method = RequestMethod.Post, Endpoint = "/alliances/3/requests",
                Data = JObject.FromObject(new { Id = requestId })
            };

            SignalRConnector.RecieveEvent(Invite("e1", 7));
            // A repeat of "e1" with the same payload.
            SignalRConnector.RecieveEvent(Invite("e1", 7));
            SignalRConnector.RecieveEvent(Invite("e2", 8));

            // Events run in arrival order, so a handled repeat would come before e2's.
            Assert.True(ClientScene.Pump(() => handled.Count >= 2));
            Assert.Equal(new[] { 7, 8 }, handled);
        }
    }
}
