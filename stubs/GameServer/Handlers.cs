// Stand-in for the game's server (the real server is not rebuilt): the route table and the handlers
// of the start path (session, worlds, version, language, assets, own user and what it fans out to) and
// of the other read requests. Each handler reads or changes ServerState and returns the reply's data
// (DataObject) in the shape the client's ResponseParser and success callbacks read.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;

namespace Jalberel.Stubs.Server
{
    public static partial class Handlers
    {
        /// <summary>Every request kind the stand-in answers: one line each.</summary>
        public static Router Register(Router r)
        {
            // Start path
            r.Add(Verb.Get, "/session", Login, requiresSession: false);
            r.Add(Verb.Delete, "/session", Logout);
            r.Add(Verb.Get, "/worlds", GetWorlds, requiresSession: false);
            r.Add(Verb.Get, "/worlds/{worldId}", SelectWorld);
            r.Add(Verb.Get, "/version", GetVersion);
            r.Add(Verb.Get, "/languages/{language}", GetLanguage, requiresSession: false);
            r.Add(Verb.Get, "/assets", c => c.State.GameData["Assets"]);
            r.Add(Verb.Get, "/buildings", c => c.State.GameData["Assets"]["Buildings"], requiresSession: false);
            r.Add(Verb.Get, "/units", c => c.State.GameData["Assets"]["Units"], requiresSession: false);
            r.Add(Verb.Get, "/obstacles", c => c.State.GameData["Assets"]["Obstacles"], requiresSession: false);
            r.Add(Verb.Get, "/users/{userId}", GetUser);
            r.Add(Verb.Get, "/users/{userId}/research", c => OwnUser(c).Research);
            r.Add(Verb.Get, "/users/{userId}/achievements", c => OwnUser(c).Achievements);
            r.Add(Verb.Get, "/users/{userId}/storage", GetStorage);
            r.Add(Verb.Get, "/users/{userId}/attacks", GetAttacksByUser);
            r.Add(Verb.Get, "/users/{userId}/requests", c => OwnUser(c).Invites);
            r.Add(Verb.Get, "/users/{userId}/civilians", c => OwnUser(c).CivilianPool);
            r.Add(Verb.Get, "/bases/{baseId}/exploration", c => OwnBase(c).Exploration);
            r.Add(Verb.Get, "/alliances/{allianceId}", c => Alliance(c));
            r.Add(Verb.Get, "/alliances/{allianceId}/attacks", GetAllianceAttacks);
            r.Add(Verb.Get, "/alliances/{allianceId}/requests", c => Alliance(c)["Requests"] ?? new JArray());
            r.Add(Verb.Get, "/messages", c => c.User.Messages);
            r.Add(Verb.Get, "/reports", c => c.User.Reports);
            r.Add(Verb.Get, "/worlds/{worldId}/areas", GetBasesInAreas);

            // Other reads
            r.Add(Verb.Get, "/worlds/{worldId}/bases", GetBasesInArea);
            r.Add(Verb.Get, "/bases/{baseId}", c => BaseJson(c.State, Base(c)));
            r.Add(Verb.Get, "/bases/{baseId}/units", c => new JArray(Base(c).WorldObjects.Where(o => c.State.IsUnit(o.ObjectId)).Select(JObject.FromObject)));
            r.Add(Verb.Get, "/alliances", c => new JArray(c.State.Alliances.Values));
            r.Add(Verb.Get, "/toplist/players", GetToplistPlayers);
            r.Add(Verb.Get, "/toplist/alliances", GetToplistAlliances);
            r.Add(Verb.Get, "/chat", c => new JArray(c.State.Chat.Reverse())); // newest first, as Chat draws them
            r.Add(Verb.Get, "/search", Search);

            // Simple state changes
            r.Add(Verb.Get, "/messages/{messageId}", c => SetRead(c.User.Messages, c.IntParam("messageId")));
            r.Add(Verb.Delete, "/messages/{messageId}", c => Remove(c.User.Messages, c.IntParam("messageId")));
            r.Add(Verb.Patch, "/reports/{reportId}", c => SetRead(c.User.Reports, c.IntParam("reportId")));
            r.Add(Verb.Delete, "/reports/{reportId}", c => Remove(c.User.Reports, c.IntParam("reportId")));
            r.Add(Verb.Post, "/chat", SendChatMessage);
            r.Add(Verb.Patch, "/users/{userId}", PatchUser);
            r.Add(Verb.Patch, "/bases/{baseId}", ChangeBaseName);

            RegisterBuildings(r);
            RegisterResearch(r);
            RegisterWorld(r);
            RegisterAlliance(r);
            RegisterAdmin(r);
            return r;
        }

        // ---- start path ----

        private static JToken Login(ApiCall c)
        {
            var unique = c.Get<string>("Unique", null);
            if (string.IsNullOrEmpty(unique)) throw new ApiError(HttpStatusCode.BadRequest, "Missing data: Unique");
            var user = c.State.Users.Values.FirstOrDefault(u => u.Unique == unique);
            bool isNew = user == null;
            if (isNew) user = c.State.CreatePlayer(unique, c.Now);

            var session = new SessionRecord { Hash = Guid.NewGuid().ToString("N"), UserId = user.Id };
            c.State.Sessions[session.Hash] = session;
            return new JObject { ["Hash"] = session.Hash, ["UserId"] = user.Id, ["IsNew"] = isNew };
        }

        private static JToken Logout(ApiCall c)
        {
            c.State.Sessions.Remove(c.Session.Hash);
            return null;
        }

        private static JToken GetWorlds(ApiCall c)
        {
            return c.State.GameData["Worlds"];
        }

        private static JObject World(ApiCall c)
        {
            var id = c.Params["worldId"];
            var world = ((JArray)c.State.GameData["Worlds"]).OfType<JObject>().FirstOrDefault(w => (string)w["Id"] == id);
            if (world == null) throw new ApiError(HttpStatusCode.NotFound, "No world " + id);
            return world;
        }

        private static JToken SelectWorld(ApiCall c)
        {
            var world = World(c);
            c.Session.WorldId = (string)world["Id"];
            return world;
        }

        private static JToken GetVersion(ApiCall c)
        {
            return c.State.GameData["Version"];
        }

        private static JToken GetLanguage(ApiCall c)
        {
            var texts = c.State.GameData["Languages"]?[c.Params["language"]];
            if (texts == null) throw new ApiError(HttpStatusCode.NotFound, "No language " + c.Params["language"]);
            return texts;
        }

        private static JToken GetUser(ApiCall c)
        {
            var user = UserById(c, c.IntParam("userId"));
            var bases = new JArray(c.State.BasesOf(user).Select(b => BaseJson(c.State, b)));
            if (user.Id == c.User.Id)
            {
                // ClientMyUser
                var me = JObject.FromObject(user);
                me["Bases"] = bases;
                return me;
            }

            // ClientUser: what anyone may see
            return new JObject
            {
                ["Id"] = user.Id,
                ["Name"] = user.Name,
                ["AllianceName"] = user.AllianceName,
                ["Power"] = user.Power,
                ["IsDeveloper"] = user.IsDeveloper,
                ["Xp"] = user.Xp,
                ["AllianceId"] = user.AllianceId,
                ["Bases"] = bases
            };
        }

        /// <summary>Dictionary of storage building id → amount held, over all the user's bases.</summary>
        private static JToken GetStorage(ApiCall c)
        {
            var user = OwnUser(c);
            var result = new JObject();
            foreach (var b in c.State.BasesOf(user))
            {
                foreach (var o in b.WorldObjects)
                {
                    if (c.State.StorageCurrency(o.ObjectId) == null) continue;
                    result[o.Id.ToString()] = Math.Min(o.Storage, c.State.MaxStorage(o));
                }
            }

            return result;
        }

        private static JToken GetAttacksByUser(ApiCall c)
        {
            var user = OwnUser(c);
            return new JArray(c.State.Attacks.OfType<JObject>().Where(a =>
                user.BaseIds.Contains((int?)a["SourceBaseId"] ?? 0) || user.BaseIds.Contains((int?)a["TargetBaseId"] ?? 0)));
        }

        private static JToken GetAllianceAttacks(ApiCall c)
        {
            var alliance = Alliance(c);
            var id = (int)alliance["Id"];
            return new JArray(c.State.Attacks.OfType<JObject>().Where(a =>
                (int?)a["SourceBaseAllianceId"] == id || (int?)a["TargetBaseAllianceId"] == id));
        }

        /// <summary>
        /// For each requested area {Location, TimeStamp}: the bases whose centre lies in it and that
        /// changed since TimeStamp, with their world objects, stamped with the server time.
        /// </summary>
        private static JToken GetBasesInAreas(ApiCall c)
        {
            World(c);
            var areas = c.Has("AreaInfo") ? (JArray)c.Data["AreaInfo"] : new JArray();
            var result = new JArray();
            foreach (JObject area in areas)
            {
                int ax = (int?)area["Location"]?["X"] ?? 0;
                int ay = (int?)area["Location"]?["Y"] ?? 0;
                long since = (long?)area["TimeStamp"] ?? 0;
                var bases = c.State.Bases.Values.Where(b =>
                {
                    var center = b.Bounds.Center;
                    return FloorDiv(center.X, AreaSize) == ax && FloorDiv(center.Y, AreaSize) == ay && b.WorldObjectsLastUpdated >= since;
                });
                result.Add(new JObject
                {
                    ["Location"] = new JObject { ["X"] = ax, ["Y"] = ay },
                    ["TimeStamp"] = c.Now,
                    ["ClientBases"] = new JArray(bases.Select(b => BaseJson(c.State, b)))
                });
            }

            return result;
        }

        /// <summary>Bases whose centre is within Radius of (X, Y); without world objects unless WithBuildings.</summary>
        private static JToken GetBasesInArea(ApiCall c)
        {
            World(c);
            int x = c.Get<int>("X", 0), y = c.Get<int>("Y", 0), radius = c.Get<int>("Radius", AreaSize);
            bool withBuildings = c.Get<bool>("WithBuildings", false);
            var result = new JArray();
            foreach (var b in c.State.Bases.Values)
            {
                var center = b.Bounds.Center;
                long dx = center.X - x, dy = center.Y - y;
                if (dx * dx + dy * dy > (long)radius * radius) continue;
                var json = BaseJson(c.State, b);
                if (!withBuildings) json["WorldObjects"] = new JArray();
                result.Add(json);
            }

            return result;
        }

        // ---- other reads and simple changes ----

        private static JToken GetToplistPlayers(ApiCall c)
        {
            var rank = 0;
            return new JArray(c.State.Users.Values.OrderByDescending(u => u.Xp).ThenBy(u => u.Id).Select(u => new JObject
            {
                ["Id"] = u.Id,
                ["Name"] = u.Name,
                ["Rank"] = ++rank,
                ["Xp"] = u.Xp,
                ["Power"] = u.Power
            }));
        }

        private static JToken Search(ApiCall c)
        {
            var text = c.Get<string>("SearchId", "");
            Func<string, bool> matches = name => !string.IsNullOrEmpty(name) && name.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0;
            return new JObject
            {
                ["Users"] = new JArray(c.State.Users.Values.Where(u => matches(u.Name)).Select(u => new JObject
                {
                    ["Id"] = u.Id, ["Name"] = u.Name, ["Xp"] = u.Xp, ["Power"] = u.Power, ["AllianceId"] = u.AllianceId, ["AllianceName"] = u.AllianceName
                })),
                ["Alliances"] = new JArray(c.State.Alliances.Values.Where(a => matches((string)a["Name"]))),
                ["Bases"] = new JArray(c.State.Bases.Values.Where(b => matches(b.Name)).Select(b =>
                {
                    var json = BaseJson(c.State, b);
                    json["WorldObjects"] = new JArray();
                    return json;
                }))
            };
        }

        private static JToken SendChatMessage(ApiCall c)
        {
            var id = c.State.NextMessageId();
            c.State.Chat.Add(new JObject
            {
                ["Id"] = id,
                ["UserId"] = c.User.Id,
                ["UserName"] = c.User.Name,
                ["UserXp"] = c.User.Xp,
                ["AllianceId"] = c.User.AllianceId == 0 ? null : (int?)c.User.AllianceId,
                ["AllianceName"] = c.User.AllianceName,
                ["IsAllianceFeedMessage"] = false,
                ["Text"] = c.Get<string>("Text"),
                ["Time"] = c.Now
            });
            return id;
        }

        /// <summary>PATCH /users/{id}: Name, Language, Unique (+UserHash), Gold (a purchase: the new total).</summary>
        private static JToken PatchUser(ApiCall c)
        {
            var user = OwnUser(c);
            if (c.Has("Name")) user.Name = c.Get<string>("Name");
            if (c.Has("Language")) user.Language = c.Get<string>("Language");
            if (c.Has("Unique")) user.Unique = c.Get<string>("Unique");
            // Gold comes only with a store receipt, and the stand-in reaches no store to check one:
            // no purchase is ever credited.
            if (c.Has("Gold")) throw new ApiError(HttpStatusCode.PaymentRequired, "The purchase receipt could not be verified");
            foreach (var b in c.State.BasesOf(user)) b.UserName = user.Name;
            return null;
        }

        private static JToken ChangeBaseName(ApiCall c)
        {
            var b = OwnBase(c);
            b.Name = c.Get<string>("Name");
            b.WorldObjectsLastUpdated = c.Now;
            return null;
        }

        private static JToken SetRead(JArray items, int id)
        {
            var item = items.OfType<JObject>().FirstOrDefault(m => (int?)m["Id"] == id);
            if (item == null) throw new ApiError(HttpStatusCode.NotFound, "No item " + id);
            item["IsRead"] = true;
            return null;
        }

        private static JToken Remove(JArray items, int id)
        {
            var item = items.OfType<JObject>().FirstOrDefault(m => (int?)m["Id"] == id);
            if (item == null) throw new ApiError(HttpStatusCode.NotFound, "No item " + id);
            items.Remove(item);
            return null;
        }

        // ---- helpers ----

        /// <summary>GameSettings.WorldAreaSize: the side of one map area in tiles.</summary>
        public const int AreaSize = 100;

        private static int FloorDiv(int value, int size)
        {
            return (int)Math.Floor(value / (double)size);
        }

        private static UserRecord UserById(ApiCall c, int id)
        {
            UserRecord user;
            if (!c.State.Users.TryGetValue(id, out user)) throw new ApiError(HttpStatusCode.NotFound, "No user " + id);
            return user;
        }

        /// <summary>The {userId} of the path, which must be the session's own user.</summary>
        private static UserRecord OwnUser(ApiCall c)
        {
            var user = UserById(c, c.IntParam("userId"));
            if (user.Id != c.User.Id) throw new ApiError(HttpStatusCode.Forbidden, "Not your user");
            return user;
        }

        private static BaseRecord Base(ApiCall c)
        {
            var id = c.IntParam("baseId");
            BaseRecord b;
            if (!c.State.Bases.TryGetValue(id, out b)) throw new ApiError(HttpStatusCode.NotFound, "No base " + id);
            return b;
        }

        /// <summary>The {baseId} of the path, which must belong to the session's user.</summary>
        private static BaseRecord OwnBase(ApiCall c)
        {
            var b = Base(c);
            if (b.UserId != c.User.Id) throw new ApiError(HttpStatusCode.Forbidden, "Not your base");
            return b;
        }

        private static JObject Alliance(ApiCall c)
        {
            var id = c.IntParam("allianceId");
            JObject alliance;
            if (!c.State.Alliances.TryGetValue(id, out alliance)) throw new ApiError(HttpStatusCode.NotFound, "No alliance " + id);
            return alliance;
        }

        /// <summary>A base as the client reads it, with its owner's current name, xp and alliance.</summary>
        public static JObject BaseJson(ServerState state, BaseRecord b)
        {
            UserRecord owner;
            if (state.Users.TryGetValue(b.UserId, out owner))
            {
                b.UserName = owner.Name;
                b.Xp = owner.Xp;
                b.AllianceId = owner.AllianceId;
                b.AllianceName = owner.AllianceName;
            }

            return JObject.FromObject(b);
        }
    }
}
