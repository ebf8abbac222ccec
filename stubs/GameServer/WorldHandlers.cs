// Stand-in for the game's server (the real server is not rebuilt): the handlers for the world map: other bases, attacks, troop movements and resource tiles.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;

namespace Jalberel.Stubs.Server
{
    public static partial class Handlers
    {
        private static void RegisterWorld(Router r)
        {
            r.Add(Verb.Post, "/attacks", SendAttack);
            r.Add(Verb.Patch, "/bases/{baseId}/units", ReturnUnits);
            r.Add(Verb.Get, "/bases/{baseId}/collect", CollectResourceTile);
        }

        // GameSettings.UnitSpeedConst / SpeedMultiplier: travel time = distance * 60 / speed.
        private const int UnitSpeedConst = 60;

        /// <summary>
        /// POST /attacks {From, Type, TargetX, TargetY, Units: [{GameObjectId, Count}]}: takes the units
        /// out of the source base, makes the attack (a ClientAttack) and answers its id.
        /// </summary>
        private static JToken SendAttack(ApiCall c)
        {
            var fromId = c.Get<int>("From");
            BaseRecord source;
            if (!c.State.Bases.TryGetValue(fromId, out source)) throw new ApiError(HttpStatusCode.NotFound, "No base " + fromId);
            if (source.UserId != c.User.Id) throw new ApiError(HttpStatusCode.Forbidden, "Not your base");
            int x = c.Get<int>("TargetX"), y = c.Get<int>("TargetY");
            var target = c.State.Bases.Values.FirstOrDefault(b => b.Id != source.Id && x >= b.Bounds.Min.X && x <= b.Bounds.Max.X && y >= b.Bounds.Min.Y && y <= b.Bounds.Max.Y);
            if (target == null) throw new ApiError(HttpStatusCode.NotFound, "No base at " + x + "," + y);

            var units = new Dictionary<int, int>();
            foreach (JObject item in c.Get<JArray>("Units"))
            {
                int objectId = (int?)item["GameObjectId"] ?? 0, count = (int?)item["Count"] ?? 0;
                if (count <= 0 || !c.State.IsUnit(objectId)) throw new ApiError(HttpStatusCode.BadRequest, "Bad unit " + objectId);
                units[objectId] = (units.ContainsKey(objectId) ? units[objectId] : 0) + count;
            }

            if (units.Count == 0) throw new ApiError(HttpStatusCode.BadRequest, "No units");
            foreach (var unit in units)
            {
                if (UnitsAtHome(c, source, unit.Key).Sum(o => o.Count) < unit.Value) throw new ApiError(HttpStatusCode.BadRequest, "Not enough units " + unit.Key);
            }

            foreach (var unit in units) TakeUnits(source, UnitsAtHome(c, source, unit.Key), unit.Value);
            source.WorldObjectsLastUpdated = c.Now;

            int slowest = units.Keys.Min(id => (int)c.State.Unit(id)["Speed"]);
            var items = new JObject();
            foreach (var unit in units)
            {
                items[unit.Key.ToString()] = new JObject { ["GameObjectId"] = unit.Key, ["UserId"] = c.User.Id, ["BaseId"] = source.Id, ["Count"] = unit.Value };
            }

            var attack = new JObject
            {
                ["Id"] = (int)c.State.NextObjectId(),
                ["DepartureTime"] = c.Now,
                ["ArrivalTime"] = c.Now + TravelTime(source, target, slowest),
                ["AttackType"] = c.Get<int>("Type", 0),
                ["AttackingItems"] = items,
                ["SourceBaseId"] = source.Id,
                ["TargetBaseId"] = target.Id,
                ["TargetBase"] = BaseJson(c.State, target),
                ["SourceBase"] = BaseJson(c.State, source),
                ["SourceBaseAllianceId"] = source.AllianceId,
                ["TargetBaseAllianceId"] = target.AllianceId,
                ["PlayersInAttack"] = new JArray(new[] { source.UserId, target.UserId }.Where(c.State.Users.ContainsKey).Select(id => new JObject { ["Id"] = id, ["Name"] = c.State.Users[id].Name }))
            };
            c.State.Attacks.Add(attack);
            return (int)attack["Id"];
        }

        /// <summary>
        /// Resolves an attack as the server does when it arrives: on a resource tile the units stay and
        /// occupy it; on a player's base the defence towers kill what they can, and the survivors carry
        /// loot home. Then the attack is removed, "DELETE /attacks/{id}" is pushed to the attacker
        /// (and the defender), and each of them gets its report (see Report). Returns the resolved
        /// attack, or null if there is no such attack.
        /// </summary>
        public static JObject ResolveAttack(int attackId)
        {
            var hub = GameServer.Current;
            if (hub == null) return null;
            lock (hub.SyncRoot) return ResolveAttack(hub, attackId);
        }

        /// <summary>Resolves each attack whose arrival time the server's clock has reached (GameHub's clock tick).</summary>
        internal static void ResolveArrivedAttacks(GameHub hub)
        {
            long now = hub.NowSeconds;
            foreach (var attack in hub.State.Attacks.OfType<JObject>().Where(a => (long)a["ArrivalTime"] <= now).ToList())
            {
                ResolveAttack(hub, (int)attack["Id"]);
            }
        }

        private static JObject ResolveAttack(GameHub hub, int attackId)
        {
            var state = hub.State;
            var attack = state.Attacks.OfType<JObject>().FirstOrDefault(a => (int)a["Id"] == attackId);
            if (attack == null) return null;
            long now = hub.NowSeconds;
            var source = state.Bases[(int)attack["SourceBaseId"]];
            var target = state.Bases[(int)attack["TargetBaseId"]];
            var sent = ((JObject)attack["AttackingItems"]).Properties().ToDictionary(p => (int)p.Value["GameObjectId"], p => (int)p.Value["Count"]);
            var killedByUnit = new Dictionary<int, int>();
            var loot = new Dictionary<int, float>();
            // The defending units as they stood when the attack arrived (the report lists them).
            var defenders = target.WorldObjects.Where(o => state.IsUnit(o.ObjectId) && o.UserId == target.UserId && o.BaseId == target.Id && o.AvailableFrom <= now)
                .GroupBy(o => o.ObjectId).Select(g => new JObject { ["Id"] = g.Key, ["Count"] = g.Sum(o => o.Count), ["CountKilled"] = 0 });
            var defendingUnits = new JArray(defenders);

            if (target.Storage != null)
            {
                // A resource tile: the units stay on it, still counted in their home base.
                foreach (var unit in sent)
                {
                    var record = NewUnit(state, source, unit.Key, unit.Value, target.Id, source.Id, (long)attack["DepartureTime"], now);
                    source.WorldObjects.Add(record);
                    target.WorldObjects.Add(record);
                }

                target.OccupationState = 1;
            }
            else
            {
                float defence = target.WorldObjects.Sum(o => (float?)state.Building(o.ObjectId)?["AttackAgainstInfantry"] ?? 0f);
                float carry = 0;
                long back = now + ((long)attack["ArrivalTime"] - (long)attack["DepartureTime"]);
                foreach (var unit in sent)
                {
                    var definition = state.Unit(unit.Key);
                    int killed = Math.Min(unit.Value, (int)(defence / Math.Max(1f, (float)definition["Hitpoints"])));
                    defence -= killed * (float)definition["Hitpoints"];
                    killedByUnit[unit.Key] = killed;
                    int alive = unit.Value - killed;
                    if (alive <= 0) continue;
                    carry += alive * (float?)definition["CarryCapacity"] ?? 0f;
                    source.WorldObjects.Add(NewUnit(state, source, unit.Key, alive, source.Id, target.Id, now, back));
                }

                foreach (var o in target.WorldObjects.Where(o => state.StorageCurrency(o.ObjectId) != null && o.Storage > 0))
                {
                    if (carry <= 0) break;
                    float taken = Math.Min(carry, o.Storage);
                    o.Storage -= taken;
                    carry -= taken;
                    int currency = state.StorageCurrency(o.ObjectId).Value;
                    AddToStorage(state, source, currency, taken);
                    loot[currency] = (loot.ContainsKey(currency) ? loot[currency] : 0) + taken;
                }
            }

            source.WorldObjectsLastUpdated = target.WorldObjectsLastUpdated = now;
            state.Attacks.Remove(attack);
            hub.PushEvent(source.UserId, "DELETE", "/attacks/" + attackId, null);
            if (target.UserId != 0 && target.UserId != source.UserId) hub.PushEvent(target.UserId, "DELETE", "/attacks/" + attackId, null);

            var report = Report(state, attack, source, target, sent, killedByUnit, defendingUnits, loot);
            SendReport(hub, source.UserId, report, now);
            if (target.UserId != 0 && target.UserId != source.UserId) SendReport(hub, target.UserId, report, now);
            return attack;
        }

        /// <summary>
        /// The attack's report (a SharedAttackReport): both sides' users (by id, as the client reads them) with
        /// the loot taken (the attacker's gain, the defender's loss), both bases, the units sent with those killed
        /// and the defending units.
        /// </summary>
        private static JObject Report(ServerState state, JObject attack, BaseRecord source, BaseRecord target, Dictionary<int, int> sent,
            Dictionary<int, int> killed, JArray defendingUnits, Dictionary<int, float> loot)
        {
            JObject User(int userId, int sign)
            {
                UserRecord user;
                state.Users.TryGetValue(userId, out user);
                return new JObject
                {
                    ["Id"] = userId, ["Name"] = user?.Name, ["Xp"] = user?.Xp ?? 0, ["Power"] = user?.Power ?? 0, ["AllianceId"] = user?.AllianceId ?? 0,
                    ["BaseIds"] = new JArray(user?.BaseIds ?? new List<int>()),
                    ["Loot"] = new JArray(loot.Select(l => new JObject { ["Currency"] = l.Key, ["Amount"] = sign * l.Value }))
                };
            }

            JObject BaseOf(BaseRecord b) => new JObject { ["Id"] = b.Id, ["Name"] = b.Name, ["Type"] = b.BaseType, ["UserId"] = b.UserId, ["Bounds"] = JObject.FromObject(b.Bounds) };

            var users = new JObject { [source.UserId.ToString()] = User(source.UserId, 1) };
            users[target.UserId.ToString()] = User(target.UserId, -1);
            var alliances = new[] { source.UserId, target.UserId }.Where(state.Users.ContainsKey).Select(id => state.Users[id].AllianceId)
                .Where(state.Alliances.ContainsKey).Distinct().Select(id => new JObject { ["Id"] = id, ["Name"] = state.Alliances[id]["Name"] });
            return new JObject
            {
                ["Id"] = (int)state.NextObjectId(),
                ["AttackId"] = attack["Id"],
                ["AttackType"] = attack["AttackType"],
                ["TargetBaseId"] = target.Id,
                ["TargetBaseType"] = target.BaseType,
                ["TargetBaseOwnerUserId"] = target.UserId,
                ["AttackDepartureTime"] = attack["DepartureTime"],
                ["AttackArrivalTime"] = attack["ArrivalTime"],
                ["AttackContext"] = new JObject
                {
                    ["Users"] = users,
                    ["Alliances"] = new JArray(alliances),
                    ["SourceBase"] = BaseOf(source),
                    ["TargetBase"] = BaseOf(target),
                    ["AttackType"] = attack["AttackType"],
                    ["AttackingUnits"] = new JArray(sent.Select(u => new JObject { ["Id"] = u.Key, ["Count"] = u.Value, ["CountKilled"] = killed.ContainsKey(u.Key) ? killed[u.Key] : 0 })),
                    ["DefendingUnits"] = defendingUnits
                }
            };
        }

        /// <summary>
        /// Keeps a copy of the report for the user (GET /reports) with its report message (a SharedMessage whose
        /// content is the report id, as the client links them), and pushes the message, then the report.
        /// </summary>
        private static void SendReport(GameHub hub, int userId, JObject report, long now)
        {
            UserRecord user;
            if (!hub.State.Users.TryGetValue(userId, out user)) return;
            var message = new JObject
            {
                ["Id"] = hub.State.NextMessageId(), ["Type"] = 2, ["ToUserId"] = userId, ["Content"] = report["Id"].ToString(),
                ["AttackReportId"] = report["Id"], ["SentTime"] = now, ["IsRead"] = false
            };
            user.Messages.Add(message);
            user.Reports.Add(report.DeepClone());
            hub.PushEvent(userId, "POST", "/users/" + userId + "/messages", message);
            hub.PushEvent(userId, "POST", "/reports", report);
        }

        /// <summary>PATCH /bases/{baseId}/units {UserId}: the user's units on the base march home.</summary>
        private static JToken ReturnUnits(ApiCall c)
        {
            var there = Base(c);
            var userId = c.Get<int>("UserId", c.User.Id);
            if (userId != c.User.Id) throw new ApiError(HttpStatusCode.Forbidden, "Not your units");
            var units = there.WorldObjects.Where(o => c.State.IsUnit(o.ObjectId) && o.UserId == userId && o.BaseId == there.Id && o.SourceBaseId != there.Id).ToList();
            if (units.Count == 0) throw new ApiError(HttpStatusCode.NotFound, "No units of yours on base " + there.Id);
            foreach (var group in units.GroupBy(o => o.SourceBaseId))
            {
                BaseRecord home;
                if (!c.State.Bases.TryGetValue(group.Key, out home)) continue;
                int slowest = group.Min(o => (int)c.State.Unit(o.ObjectId)["Speed"]);
                long arrival = c.Now + TravelTime(there, home, slowest);
                foreach (var o in group)
                {
                    there.WorldObjects.Remove(o);
                    o.BaseId = home.Id;
                    o.SourceBaseId = there.Id;
                    o.StartTime = c.Now;
                    o.AvailableFrom = arrival;
                }

                home.WorldObjectsLastUpdated = c.Now;
            }

            if (there.Storage != null && !there.WorldObjects.Any(o => c.State.IsUnit(o.ObjectId))) there.OccupationState = 0;
            there.WorldObjectsLastUpdated = c.Now;
            return null;
        }

        /// <summary>
        /// GET /bases/{tileId}/collect {UserId}: for each of the user's bases with units on the tile,
        /// what they gathered since its last collection (or their arrival), capped by the tile's stock and
        /// their carrying capacity, goes into that base's storage.
        /// </summary>
        private static JToken CollectResourceTile(ApiCall c)
        {
            var tile = Base(c);
            if (tile.Storage == null) throw new ApiError(HttpStatusCode.BadRequest, "Not a resource tile");
            var userId = c.Get<int>("UserId", c.User.Id);
            if (userId != c.User.Id) throw new ApiError(HttpStatusCode.Forbidden, "Not your units");
            var units = tile.WorldObjects.Where(o => c.State.IsUnit(o.ObjectId) && o.UserId == userId && o.AvailableFrom <= c.Now).ToList();
            if (units.Count == 0) throw new ApiError(HttpStatusCode.BadRequest, "No units of yours on base " + tile.Id);
            float perSecond = CollectSpeedPerHour(tile) / 3600f;
            var collected = new JArray();
            foreach (var group in units.GroupBy(o => o.SourceBaseId))
            {
                BaseRecord home;
                if (!c.State.Bases.TryGetValue(group.Key, out home) || tile.Storage.Count == 0) continue;
                long since = tile.LastCollectedPerBase.ContainsKey(home.Id) ? tile.LastCollectedPerBase[home.Id] : group.Min(o => o.AvailableFrom);
                float carry = group.Sum(o => o.Count * ((float?)c.State.Unit(o.ObjectId)["CarryCapacity"] ?? 0f));
                var stock = tile.Storage[0];
                float amount = Math.Min(Math.Min(Math.Max(0, c.Now - since) * perSecond, stock.Amount), carry);
                stock.Amount -= amount;
                AddToStorage(c.State, home, stock.Currency, amount);
                tile.LastCollectedPerBase[home.Id] = c.Now;
                collected.Add(new JObject { ["Currency"] = stock.Currency, ["Amount"] = amount });
            }

            tile.WorldObjectsLastUpdated = c.Now;
            return collected;
        }

        // ---- world helpers ----

        private static List<WorldObjectRecord> UnitsAtHome(ApiCall c, BaseRecord b, int objectId)
        {
            return b.WorldObjects.Where(o => o.ObjectId == objectId && o.BaseId == b.Id && o.UserId == b.UserId && o.AvailableFrom <= c.Now).ToList();
        }

        private static void TakeUnits(BaseRecord b, List<WorldObjectRecord> stacks, int count)
        {
            foreach (var o in stacks)
            {
                if (count <= 0) break;
                int taken = Math.Min(count, o.Count);
                o.Count -= taken;
                count -= taken;
                if (o.Count == 0) b.WorldObjects.Remove(o);
            }
        }

        private static WorldObjectRecord NewUnit(ServerState state, BaseRecord home, int objectId, int count, int baseId, int sourceBaseId, long start, long availableFrom)
        {
            return new WorldObjectRecord
            {
                Id = state.NextObjectId(),
                ObjectId = objectId,
                Count = count,
                UserId = home.UserId,
                BaseId = baseId,
                SourceBaseId = sourceBaseId,
                StartTime = start,
                AvailableFrom = availableFrom,
                Bounds = BoundsRecord.At(home.Bounds.Min.X, home.Bounds.Min.Y, 1, 1)
            };
        }

        /// <summary>GameBalanceHandler.GetTravelTime between the two bases' centres.</summary>
        private static long TravelTime(BaseRecord from, BaseRecord to, int speed)
        {
            if (speed <= 0) return 0;
            long dx = to.Bounds.Center.X - from.Bounds.Center.X, dy = to.Bounds.Center.Y - from.Bounds.Center.Y;
            long distance = (int)Math.Sqrt(dx * dx + dy * dy);
            return distance * UnitSpeedConst / speed;
        }

        /// <summary>GameBalanceHandler.ResourceTileCollectSpeedPerHour.</summary>
        private static float CollectSpeedPerHour(BaseRecord tile)
        {
            float sizeMult;
            switch (tile.WorldBaseSize)
            {
                case 8: sizeMult = 2.6f; break;
                case 12: sizeMult = 4.7f; break;
                case 18: sizeMult = 8f; break;
                case 24: sizeMult = 13.3f; break;
                default: sizeMult = 1f; break;
            }

            // Meteorite 2, Food 4, Metal 5, Oil 6, Gold 7.
            int perHour = tile.BaseType == 2 ? 100 : tile.BaseType == 7 ? 10 : 1500;
            return perHour * sizeMult;
        }

        /// <summary>Fills the base's storage buildings of the currency up to their maximum; returns what fitted.</summary>
        private static float AddToStorage(ServerState state, BaseRecord b, int currency, float amount)
        {
            float added = 0;
            foreach (var o in b.WorldObjects.Where(o => state.StorageCurrency(o.ObjectId) == currency))
            {
                float room = Math.Max(0, state.MaxStorage(o) - o.Storage);
                float put = Math.Min(room, amount - added);
                o.Storage += put;
                added += put;
            }

            return added;
        }
    }
}
