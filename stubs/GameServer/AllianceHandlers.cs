// Stand-in for the game's server (the real server is not rebuilt): the handlers for alliances, toplists and player profiles.
// An alliance is kept as ClientAlliance JSON in State.Alliances (its Members and MemberCount rebuilt from the users on
// every change, its pending requests under "Requests"); every join request and invitation is kept once in
// State.AllianceRequests and copied into the alliance's "Requests" and the users' Invites (GET /users/{id}/requests):
// an invitation to the invited user, every request of an alliance to its leader. Members are told of changes with pushed
// events at the endpoints the client's EventFacade maps.
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;

namespace Jalberel.Stubs.Server
{
    public static partial class Handlers
    {
        // 001 Enums/AllianceType, AllianceRequestType, MessageType; 001 GameSettings.AllianceDefaultMaxMembers.
        private const int AllianceOpen = 1, AllianceInviteOnly = 3;
        private const int JoinRequest = 0, Invitation = 1;
        private const int AllianceMessageType = 3;
        private const int AllianceMaxMembers = 20;

        private static void RegisterAlliance(Router r)
        {
            r.Add(Verb.Post, "/alliances", CreateAlliance);
            r.Add(Verb.Patch, "/alliances/{allianceId}", UpdateAllianceInfo);
            r.Add(Verb.Post, "/alliances/{allianceId}/members", JoinAlliance);
            r.Add(Verb.Delete, "/alliances/{allianceId}/members/{userId}", RemoveAllianceMember);
            r.Add(Verb.Post, "/alliances/{allianceId}/requests", PostAllianceRequest);
            r.Add(Verb.Delete, "/alliances/{allianceId}/requests/{requestId}", DeleteAllianceRequest);
            r.Add(Verb.Get, "/alliances/{allianceId}/chat", c => new JArray(AllianceChat(c, MemberAlliance(c)).Reverse()));
            r.Add(Verb.Post, "/alliances/{allianceId}/chat", SendAllianceChatMessage);
            r.Add(Verb.Post, "/alliances/{allianceId}/messages", SendAllianceMessage);
        }

        /// <summary>POST /alliances {Name, Text, RequiredLevel, Type}: the caller founds it and leads it; answers its id.</summary>
        private static JToken CreateAlliance(ApiCall c)
        {
            if (c.User.AllianceId != 0) throw new ApiError(HttpStatusCode.Conflict, "Already in an alliance");
            var name = c.Get<string>("Name");
            if (c.State.Alliances.Values.Any(a => string.Equals((string)a["Name"], name, System.StringComparison.OrdinalIgnoreCase)))
            {
                throw new ApiError(HttpStatusCode.Conflict, "Alliance name taken: " + name);
            }

            var id = c.State.Alliances.Count == 0 ? 1 : c.State.Alliances.Keys.Max() + 1;
            var alliance = new JObject
            {
                ["Id"] = id,
                ["Name"] = name,
                ["Leader"] = c.User.Id,
                ["Text"] = c.Get<string>("Text", ""),
                ["RequiredLevel"] = c.Get<int>("RequiredLevel", 0),
                ["Type"] = c.Get<int>("Type", AllianceOpen),
                ["MaxMembers"] = AllianceMaxMembers,
                ["Image"] = null,
                ["Diplomacy"] = null
            };
            c.State.Alliances[id] = alliance;
            SetAllianceOf(c.State, c.User, alliance);
            return id;
        }

        /// <summary>PATCH /alliances/{id} {Name, Text, RequiredLevel, Type}: the leader's change of its info.</summary>
        private static JToken UpdateAllianceInfo(ApiCall c)
        {
            var alliance = LedAlliance(c);
            if (c.Has("Name")) alliance["Name"] = c.Get<string>("Name");
            if (c.Has("Text")) alliance["Text"] = c.Get<string>("Text");
            if (c.Has("RequiredLevel")) alliance["RequiredLevel"] = c.Get<int>("RequiredLevel");
            if (c.Has("Type")) alliance["Type"] = c.Get<int>("Type");
            SyncAlliances(c.State);
            return null;
        }

        /// <summary>
        /// POST /alliances/{id}/members {UserId}: the caller joins; an open alliance takes anyone, the
        /// others only a player they invited.
        /// </summary>
        private static JToken JoinAlliance(ApiCall c)
        {
            var alliance = Alliance(c);
            int id = (int)alliance["Id"];
            if (c.Get<int>("UserId") != c.User.Id) throw new ApiError(HttpStatusCode.Forbidden, "Only you can join for yourself");
            bool invited = c.State.AllianceRequests.OfType<JObject>().Any(q =>
                (int)q["AllianceId"] == id && (int)q["Type"] == Invitation && (int)q["ToUserId"] == c.User.Id);
            if ((int)alliance["Type"] != AllianceOpen && !invited) throw new ApiError(HttpStatusCode.Forbidden, "Not invited");
            AddAllianceMember(c, alliance, c.User);
            return null;
        }

        /// <summary>
        /// POST /alliances/{id}/requests {UserId, Message}: from the player himself a join request; from
        /// the leader the acceptance of that player's join request, or else an invitation to him.
        /// </summary>
        private static JToken PostAllianceRequest(ApiCall c)
        {
            var alliance = Alliance(c);
            int id = (int)alliance["Id"];
            var user = UserById(c, c.Get<int>("UserId"));
            var pending = c.State.AllianceRequests.OfType<JObject>().Where(q => (int)q["AllianceId"] == id && ((int)q["ToUserId"] == user.Id || (int)q["FromUserId"] == user.Id)).ToList();

            if (user.Id == c.User.Id)
            {
                if (user.AllianceId != 0) throw new ApiError(HttpStatusCode.Conflict, "Already in an alliance");
                if ((int)alliance["Type"] == AllianceInviteOnly) throw new ApiError(HttpStatusCode.Forbidden, "Invite only");
                if (pending.Any(q => (int)q["Type"] == JoinRequest)) throw new ApiError(HttpStatusCode.Conflict, "Already requested");
                var request = NewAllianceRequest(c, alliance, JoinRequest, user, UserById(c, (int)alliance["Leader"]), c.Get<string>("Message", ""));
                c.Hub.PushEvent((int)alliance["Leader"], "POST", "/alliances/" + id + "/requests", request.DeepClone());
                return request["Id"];
            }

            if ((int)alliance["Leader"] != c.User.Id) throw new ApiError(HttpStatusCode.Forbidden, "Not the leader");
            if (pending.Any(q => (int)q["Type"] == JoinRequest))
            {
                AddAllianceMember(c, alliance, user);
                return null;
            }

            if (user.AllianceId == id) throw new ApiError(HttpStatusCode.Conflict, "Already a member");
            if (pending.Any(q => (int)q["Type"] == Invitation)) throw new ApiError(HttpStatusCode.Conflict, "Already invited");
            var invitation = NewAllianceRequest(c, alliance, Invitation, c.User, user, c.Get<string>("Message", ""));
            c.Hub.PushEvent(user.Id, "POST", "/alliances/" + id + "/requests", invitation.DeepClone());
            return invitation["Id"];
        }

        /// <summary>DELETE /alliances/{id}/requests/{requestId}: the leader or the player it names turns it down.</summary>
        private static JToken DeleteAllianceRequest(ApiCall c)
        {
            var alliance = Alliance(c);
            int requestId = c.IntParam("requestId");
            var request = c.State.AllianceRequests.OfType<JObject>().FirstOrDefault(q => (int)q["Id"] == requestId && (int)q["AllianceId"] == (int)alliance["Id"]);
            if (request == null) throw new ApiError(HttpStatusCode.NotFound, "No request " + requestId);
            if ((int)alliance["Leader"] != c.User.Id && (int)request["ToUserId"] != c.User.Id && (int)request["FromUserId"] != c.User.Id)
            {
                throw new ApiError(HttpStatusCode.Forbidden, "Not your request");
            }

            c.State.AllianceRequests.Remove(request);
            SyncAlliances(c.State);
            return null;
        }

        /// <summary>
        /// DELETE /alliances/{id}/members/{userId}: a member leaves, or the leader kicks one. A leader who
        /// leaves hands the lead on; the last one out disbands it.
        /// </summary>
        private static JToken RemoveAllianceMember(ApiCall c)
        {
            var alliance = Alliance(c);
            int id = (int)alliance["Id"];
            var user = UserById(c, c.IntParam("userId"));
            if (user.AllianceId != id) throw new ApiError(HttpStatusCode.NotFound, "Not a member");
            if (user.Id != c.User.Id && (int)alliance["Leader"] != c.User.Id) throw new ApiError(HttpStatusCode.Forbidden, "Not the leader");

            var members = AllianceMembers(c.State, id).ToList();
            foreach (var member in members)
            {
                c.Hub.PushEvent(member.Id, "DELETE", "/alliances/" + id + "/members/" + user.Id, null);
            }

            SetAllianceOf(c.State, user, null);
            var rest = members.Where(m => m.Id != user.Id).ToList();
            if (rest.Count == 0)
            {
                c.State.Alliances.Remove(id);
                c.State.AllianceChat.Remove(id);
                foreach (var request in c.State.AllianceRequests.OfType<JObject>().Where(q => (int)q["AllianceId"] == id).ToList()) c.State.AllianceRequests.Remove(request);
                SyncAlliances(c.State);
            }
            else if ((int)alliance["Leader"] == user.Id)
            {
                alliance["Leader"] = rest[0].Id;
                SyncAlliances(c.State);
            }

            return null;
        }

        /// <summary>POST /alliances/{id}/chat {Text}: a line in the alliance chat, pushed to every member.</summary>
        private static JToken SendAllianceChatMessage(ApiCall c)
        {
            var alliance = MemberAlliance(c);
            int id = (int)alliance["Id"];
            var message = new JObject
            {
                ["Id"] = c.State.NextMessageId(),
                ["UserId"] = c.User.Id,
                ["UserName"] = c.User.Name,
                ["UserXp"] = c.User.Xp,
                ["AllianceId"] = id,
                ["AllianceName"] = (string)alliance["Name"],
                ["IsAllianceFeedMessage"] = false,
                ["Text"] = c.Get<string>("Text"),
                ["Time"] = c.Now
            };
            AllianceChat(c, alliance).Add(message);
            foreach (var member in AllianceMembers(c.State, id))
            {
                c.Hub.PushEvent(member.Id, "POST", "/alliances/" + id + "/chat", message.DeepClone());
            }

            return message["Id"];
        }

        /// <summary>POST /alliances/{id}/messages {Text}: an alliance message into every member's inbox, pushed to each.</summary>
        private static JToken SendAllianceMessage(ApiCall c)
        {
            var alliance = MemberAlliance(c);
            var text = c.Get<string>("Text");
            foreach (var member in AllianceMembers(c.State, (int)alliance["Id"]))
            {
                var message = new JObject
                {
                    ["Id"] = c.State.NextMessageId(),
                    ["Type"] = AllianceMessageType,
                    ["UserId"] = c.User.Id,
                    ["UserName"] = c.User.Name,
                    ["ToUserId"] = member.Id,
                    ["Content"] = text,
                    ["AttackReportId"] = 0,
                    ["SentTime"] = c.Now,
                    ["IsRead"] = false
                };
                member.Messages.Add(message);
                c.Hub.PushEvent(member.Id, "POST", "/users/" + member.Id + "/messages", message.DeepClone());
            }

            return null;
        }

        /// <summary>GET /toplist/alliances: SharedTopListItem rows, the most powerful first (Xp: the members' total).</summary>
        private static JToken GetToplistAlliances(ApiCall c)
        {
            var rank = 0;
            return new JArray(c.State.Alliances.Values
                .Select(a => new { Alliance = a, Members = AllianceMembers(c.State, (int)a["Id"]).ToList() })
                .OrderByDescending(a => a.Members.Sum(m => m.Power)).ThenByDescending(a => a.Members.Sum(m => m.Xp)).ThenBy(a => (int)a.Alliance["Id"])
                .Select(a => new JObject
                {
                    ["Id"] = (int)a.Alliance["Id"],
                    ["Name"] = (string)a.Alliance["Name"],
                    ["Rank"] = ++rank,
                    ["Xp"] = a.Members.Sum(m => m.Xp),
                    ["Power"] = a.Members.Sum(m => m.Power)
                }));
        }

        // ---- helpers ----

        private static IEnumerable<UserRecord> AllianceMembers(ServerState state, int allianceId)
        {
            return state.Users.Values.Where(u => u.AllianceId == allianceId).OrderBy(u => u.Id);
        }

        /// <summary>The alliance of the path, which the caller must lead.</summary>
        private static JObject LedAlliance(ApiCall c)
        {
            var alliance = Alliance(c);
            if ((int)alliance["Leader"] != c.User.Id) throw new ApiError(HttpStatusCode.Forbidden, "Not the leader");
            return alliance;
        }

        /// <summary>The alliance of the path, which the caller must be a member of.</summary>
        private static JObject MemberAlliance(ApiCall c)
        {
            var alliance = Alliance(c);
            if (c.User.AllianceId != (int)alliance["Id"]) throw new ApiError(HttpStatusCode.Forbidden, "Not a member");
            return alliance;
        }

        private static JArray AllianceChat(ApiCall c, JObject alliance)
        {
            JArray chat;
            int id = (int)alliance["Id"];
            if (!c.State.AllianceChat.TryGetValue(id, out chat)) c.State.AllianceChat[id] = chat = new JArray();
            return chat;
        }

        private static JObject NewAllianceRequest(ApiCall c, JObject alliance, int type, UserRecord from, UserRecord to, string message)
        {
            var request = new JObject
            {
                ["Id"] = c.State.NextMessageId(),
                ["FromUserId"] = from.Id,
                ["ToUserId"] = to.Id,
                ["FromUserName"] = from.Name,
                ["Type"] = type,
                ["AllianceId"] = (int)alliance["Id"],
                ["AllianceName"] = (string)alliance["Name"],
                ["Expires"] = c.Now + 7 * 24 * 3600,
                ["Message"] = message
            };
            c.State.AllianceRequests.Add(request);
            SyncAlliances(c.State);
            return request;
        }

        /// <summary>Adds the player to the alliance (refused when full or in another one), drops his requests to it, tells the members.</summary>
        private static void AddAllianceMember(ApiCall c, JObject alliance, UserRecord user)
        {
            int id = (int)alliance["Id"];
            if (user.AllianceId != 0) throw new ApiError(HttpStatusCode.Conflict, "Already in an alliance");
            if (AllianceMembers(c.State, id).Count() >= (int)alliance["MaxMembers"]) throw new ApiError(HttpStatusCode.Conflict, "Alliance is full");

            foreach (var request in c.State.AllianceRequests.OfType<JObject>().Where(q => (int)q["AllianceId"] == id && ((int)q["FromUserId"] == user.Id || (int)q["ToUserId"] == user.Id)).ToList())
            {
                c.State.AllianceRequests.Remove(request);
            }

            var others = AllianceMembers(c.State, id).ToList();
            SetAllianceOf(c.State, user, alliance);
            foreach (var member in others)
            {
                c.Hub.PushEvent(member.Id, "POST", "/alliances/" + id + "/members", MemberJson(user));
            }
        }

        private static void SetAllianceOf(ServerState state, UserRecord user, JObject alliance)
        {
            user.AllianceId = alliance == null ? 0 : (int)alliance["Id"];
            user.AllianceName = alliance == null ? null : (string)alliance["Name"];
            user.Alliance = alliance;
            SyncAlliances(state);
        }

        /// <summary>ClientUser JSON of an alliance member.</summary>
        private static JObject MemberJson(UserRecord u)
        {
            return new JObject
            {
                ["Id"] = u.Id,
                ["Name"] = u.Name,
                ["AllianceName"] = u.AllianceName,
                ["Power"] = u.Power,
                ["IsDeveloper"] = u.IsDeveloper,
                ["Xp"] = u.Xp,
                ["AllianceId"] = u.AllianceId
            };
        }

        /// <summary>Rebuilds every alliance's members, count, power and requests, and every user's requests.</summary>
        private static void SyncAlliances(ServerState state)
        {
            foreach (var alliance in state.Alliances.Values)
            {
                int id = (int)alliance["Id"];
                var members = AllianceMembers(state, id).ToList();
                foreach (var member in members) member.AllianceName = (string)alliance["Name"];
                alliance["Members"] = new JArray(members.Select(MemberJson));
                alliance["MemberCount"] = members.Count;
                alliance["Power"] = members.Sum(m => m.Power);
                alliance["Requests"] = new JArray(state.AllianceRequests.OfType<JObject>().Where(q => (int)q["AllianceId"] == id).Select(q => q.DeepClone()));
            }

            foreach (var user in state.Users.Values)
            {
                var led = state.Alliances.Values.Where(a => (int)a["Leader"] == user.Id).Select(a => (int)a["Id"]).ToList();
                user.Invites = new JArray(state.AllianceRequests.OfType<JObject>()
                    .Where(q => ((int)q["Type"] == Invitation && (int)q["ToUserId"] == user.Id) || led.Contains((int)q["AllianceId"]))
                    .Select(q => q.DeepClone()));
            }
        }
    }
}
