// Stand-in for the game's server (the real server is not rebuilt): the state it keeps in memory,
// loaded fresh from GameData.json. Field names match the client's DTOs (001 Models/Dto), so a record
// serialised with Json.NET is what the client reads; enums are kept as their numbers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Jalberel.Stubs.Server
{
    public class PointRecord
    {
        public int X;
        public int Y;
    }

    public class BoundsRecord
    {
        public PointRecord Min = new PointRecord();
        public PointRecord Max = new PointRecord();

        public static BoundsRecord At(int x, int y, int sizeX, int sizeY)
        {
            return new BoundsRecord
            {
                Min = new PointRecord { X = x, Y = y },
                Max = new PointRecord { X = x + sizeX - 1, Y = y + sizeY - 1 }
            };
        }

        [JsonIgnore]
        public PointRecord Center
        {
            get { return new PointRecord { X = (Min.X + Max.X) / 2, Y = (Min.Y + Max.Y) / 2 }; }
        }

        public bool Contains(BoundsRecord other)
        {
            return other.Min.X >= Min.X && other.Max.X <= Max.X && other.Min.Y >= Min.Y && other.Max.Y <= Max.Y;
        }

        public bool Intersects(BoundsRecord other)
        {
            return Min.X <= other.Max.X && other.Min.X <= Max.X && Min.Y <= other.Max.Y && other.Min.Y <= Max.Y;
        }
    }

    /// <summary>A building, unit (production) or obstacle: the shape of ClientWorldObject.</summary>
    public class WorldObjectRecord
    {
        public long Id;
        public int Count = 1;
        public int ObjectId;
        public int UserId;
        public int BaseId;
        public int SourceBaseId;
        public long AvailableFrom;
        public long? AvailableTo;
        public long StartTime;
        public long? BuiltIn;
        public bool IsDonated;
        public BoundsRecord Bounds;
        public bool IsDamaged;
        public bool IsBoosted;
        public int AssignedWorkers;
        public int InternalLevel;

        /// <summary>Resources held by a storage building (answered by GET /users/{id}/storage).</summary>
        [JsonIgnore]
        public float Storage;
    }

    public class ResourceRecord
    {
        public int Currency;
        public float Amount;
    }

    /// <summary>A base or resource tile: the shape of ClientPlayerBase / ClientResourceTile.</summary>
    public class BaseRecord
    {
        public BoundsRecord Bounds;
        public int BaseType;
        public int OccupationState;
        public string Name;
        public int Id;
        public long AvailableFrom;
        public int UserId;
        public int WorldBaseSize;
        public long WorldObjectsLastUpdated;
        public List<WorldObjectRecord> WorldObjects = new List<WorldObjectRecord>();
        public long JammerDate;
        public float Power;
        public int Xp;
        public string AllianceName;
        public string UserName;
        public int AllianceId;

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public List<ResourceRecord> Storage;

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public Dictionary<int, long> LastCollectedPerBase;

        /// <summary>Exploration tasks of the base (SharedExplorationTask JSON).</summary>
        [JsonIgnore]
        public JArray Exploration = new JArray();
    }

    /// <summary>A player: the shape of ClientMyUser without its Bases (added when answering).</summary>
    public class UserRecord
    {
        public int Id;
        public string Name;
        public string AllianceName;
        public float Power;
        public bool IsDeveloper;
        public int Xp;
        public int AllianceId;
        public int Gold;
        public int Mutagen;
        public int MaxCivilians;
        public JObject Alliance;
        public JArray CivilianPool = new JArray();

        [JsonIgnore] public string Unique;
        [JsonIgnore] public string Language = "en";
        [JsonIgnore] public List<int> BaseIds = new List<int>();
        /// <summary>SharedResearchStatus JSON per skill.</summary>
        [JsonIgnore] public JArray Research = new JArray();
        /// <summary>SharedAchievementTaskStatus JSON per achievement task.</summary>
        [JsonIgnore] public JArray Achievements = new JArray();
        /// <summary>SharedMessage JSON.</summary>
        [JsonIgnore] public JArray Messages = new JArray();
        /// <summary>SharedAttackReport JSON.</summary>
        [JsonIgnore] public JArray Reports = new JArray();
        /// <summary>ClientAllianceRequest JSON.</summary>
        [JsonIgnore] public JArray Invites = new JArray();
    }

    public class SessionRecord
    {
        public string Hash;
        public int UserId;
        public string WorldId;
    }

    /// <summary>Everything the stand-in server knows; one instance per fresh start.</summary>
    public class ServerState
    {
        public JObject GameData;
        public readonly Dictionary<int, UserRecord> Users = new Dictionary<int, UserRecord>();
        public readonly Dictionary<int, BaseRecord> Bases = new Dictionary<int, BaseRecord>();
        public readonly Dictionary<string, SessionRecord> Sessions = new Dictionary<string, SessionRecord>();
        /// <summary>ClientAttack JSON.</summary>
        public readonly JArray Attacks = new JArray();
        /// <summary>ClientAlliance JSON by id.</summary>
        public readonly Dictionary<int, JObject> Alliances = new Dictionary<int, JObject>();
        /// <summary>SharedChatMessage JSON of the world chat.</summary>
        public readonly JArray Chat = new JArray();
        /// <summary>ClientAllianceRequest JSON of every pending join request and invitation.</summary>
        public readonly JArray AllianceRequests = new JArray();
        /// <summary>SharedChatMessage JSON of each alliance's chat, by alliance id.</summary>
        public readonly Dictionary<int, JArray> AllianceChat = new Dictionary<int, JArray>();

        private int _nextUserId = 1;
        private int _nextBaseId = 1;
        private long _nextObjectId = 1;
        private int _nextMessageId = 1;
        private int _playersCreated;

        public int NextMessageId() { return _nextMessageId++; }
        public long NextObjectId() { return _nextObjectId++; }

        /// <summary>The game data bundled with the stand-in (embedded GameData.json).</summary>
        public static string DefaultGameDataJson()
        {
            var assembly = typeof(ServerState).Assembly;
            using (var stream = assembly.GetManifestResourceStream("GameServer.GameData.json"))
            using (var reader = new StreamReader(stream))
            {
                return reader.ReadToEnd();
            }
        }

        /// <summary>A fresh state from the given game data JSON (the bundled file when null).</summary>
        public static ServerState Load(string gameDataJson, long now)
        {
            var state = new ServerState();
            var settings = new JsonLoadSettings();
            using (var reader = new JsonTextReader(new StringReader(gameDataJson ?? DefaultGameDataJson())))
            {
                reader.DateParseHandling = DateParseHandling.None;
                state.GameData = JObject.Load(reader, settings);
            }

            foreach (JObject other in (state.GameData["OtherPlayers"] as JArray ?? new JArray()))
            {
                var user = state.NewUser(other, null, now);
                var b = state.Bases[user.BaseIds[0]];
                state.AddWorldObjects(b, (JArray)other["WorldObjects"], now);
            }

            foreach (JObject tile in (state.GameData["ResourceTiles"] as JArray ?? new JArray()))
            {
                int size = (int?)tile["Size"] ?? 4;
                var b = new BaseRecord
                {
                    Id = state._nextBaseId++,
                    BaseType = (int)tile["BaseType"],
                    Name = (string)tile["Name"],
                    Bounds = BoundsRecord.At((int)tile["X"], (int)tile["Y"], size, size),
                    WorldBaseSize = (int?)tile["WorldBaseSize"] ?? size,
                    Storage = tile["Storage"]?.ToObject<List<ResourceRecord>>() ?? new List<ResourceRecord>(),
                    LastCollectedPerBase = new Dictionary<int, long>(),
                    WorldObjectsLastUpdated = now
                };
                state.Bases[b.Id] = b;
            }

            return state;
        }

        /// <summary>Creates a player (the starting user for a new login) with one base.</summary>
        public UserRecord CreatePlayer(string unique, long now)
        {
            var template = (JObject)GameData["StartingUser"];
            var user = NewUser(template, unique, now);
            var b = Bases[user.BaseIds[0]];
            AddWorldObjects(b, (JArray)template["WorldObjects"], now);

            // The base's civilians (OwnBase.Civilians): MaxCivilians of them, all at home.
            for (int i = 1; i <= user.MaxCivilians; i++)
            {
                user.CivilianPool.Add(new JObject { ["Id"] = i, ["Name"] = "Civilian " + i, ["Level"] = 1, ["UserId"] = user.Id, ["BaseId"] = b.Id, ["AvailableFrom"] = now, ["Created"] = now });
            }

            foreach (JObject message in (template["Messages"] as JArray ?? new JArray()))
            {
                var m = (JObject)message.DeepClone();
                m["Id"] = NextMessageId();
                m["ToUserId"] = user.Id;
                m["SentTime"] = now;
                if (m["IsRead"] == null) m["IsRead"] = false;
                user.Messages.Add(m);
            }

            // The base's first exploration tasks, none begun yet.
            foreach (JObject task in (template["Exploration"] as JArray ?? new JArray()))
            {
                var t = (JObject)task.DeepClone();
                t["Created"] = now;
                t["StartTime"] = 0L;
                t["AvailableFrom"] = 0L;
                t["IsCollected"] = false;
                b.Exploration.Add(t);
            }

            // One status per achievement task, none done yet.
            foreach (var achievement in ((JObject)GameData["Assets"]["Achievements"]).Properties())
            {
                foreach (var task in (JArray)achievement.Value["Tasks"])
                {
                    user.Achievements.Add(new JObject
                    {
                        ["AchievementId"] = (int)achievement.Value["Id"],
                        ["Level"] = (int)task["Level"],
                        ["CompletionPercentage"] = 0f,
                        ["IsCompleted"] = false,
                        ["IsRewardClaimed"] = false
                    });
                }
            }

            return user;
        }

        private UserRecord NewUser(JObject template, string unique, long now)
        {
            var user = new UserRecord
            {
                Id = _nextUserId++,
                Unique = unique,
                Name = (string)template["Name"],
                Gold = (int?)template["Gold"] ?? 0,
                Mutagen = (int?)template["Mutagen"] ?? 0,
                Xp = (int?)template["Xp"] ?? 0,
                MaxCivilians = (int?)template["MaxCivilians"] ?? 0
            };
            if (unique != null && _playersCreated++ > 0)
            {
                user.Name += " " + user.Id;
            }

            var baseData = (JObject)template["Base"];
            int size = (int?)baseData["Size"] ?? 24;
            // Each further new player gets its base BaseStepX tiles further along X.
            int shift = unique != null ? ((int?)template["BaseStepX"] ?? 40) * (_playersCreated - 1) : 0;
            var b = new BaseRecord
            {
                Id = _nextBaseId++,
                BaseType = 1, // BaseType.PlayerBase: what the world map, the popups and the attack read players' bases as
                Name = (string)baseData["Name"],
                UserId = user.Id,
                UserName = user.Name,
                Xp = user.Xp,
                Bounds = BoundsRecord.At((int)baseData["X"] + shift, (int)baseData["Y"], size, size),
                WorldBaseSize = (int?)baseData["WorldBaseSize"] ?? size,
                WorldObjectsLastUpdated = now
            };
            Bases[b.Id] = b;
            user.BaseIds.Add(b.Id);
            Users[user.Id] = user;
            return user;
        }

        private void AddWorldObjects(BaseRecord b, JArray objects, long now)
        {
            if (objects == null) return;
            foreach (JObject o in objects)
            {
                int objectId = (int)o["ObjectId"];
                var size = TileSize(objectId);
                b.WorldObjects.Add(new WorldObjectRecord
                {
                    Id = NextObjectId(),
                    ObjectId = objectId,
                    UserId = b.UserId,
                    BaseId = b.Id,
                    InternalLevel = (int?)o["Level"] ?? 1,
                    AssignedWorkers = (int?)o["Workers"] ?? 0,
                    IsDamaged = (bool?)o["IsDamaged"] ?? false,
                    Bounds = BoundsRecord.At(b.Bounds.Min.X + (int)o["X"], b.Bounds.Min.Y + (int)o["Y"], size.Item1, size.Item2),
                    Storage = (float?)o["Storage"] ?? 0f,
                    StartTime = now,
                    AvailableFrom = now
                });
            }
        }

        // ---- game data look-ups ----

        public JObject Building(int objectId) { return GameData["Assets"]["Buildings"][objectId.ToString()] as JObject; }
        public JObject Unit(int objectId) { return GameData["Assets"]["Units"][objectId.ToString()] as JObject; }
        public JObject Obstacle(int objectId) { return GameData["Assets"]["Obstacles"][objectId.ToString()] as JObject; }

        public bool IsUnit(int objectId) { return Unit(objectId) != null; }

        public Tuple<int, int> TileSize(int objectId)
        {
            var building = Building(objectId);
            if (building != null) return Tuple.Create((int)building["TileSize"]["X"], (int)building["TileSize"]["Y"]);
            var obstacle = Obstacle(objectId);
            if (obstacle != null) return Tuple.Create((int)obstacle["TilesX"], (int)obstacle["TilesY"]);
            return Tuple.Create(1, 1);
        }

        /// <summary>The currency a storage building holds, or null if it holds none.</summary>
        public int? StorageCurrency(int objectId)
        {
            return (int?)GameData["StorageCurrency"]?[objectId.ToString()];
        }

        public float MaxStorage(WorldObjectRecord o)
        {
            var max = Building(o.ObjectId)?["MaxStorage"] as JArray;
            if (max == null || max.Count == 0) return 0;
            return (float)max[Math.Max(0, Math.Min(o.InternalLevel, max.Count - 1))];
        }

        public IEnumerable<BaseRecord> BasesOf(UserRecord user)
        {
            return user.BaseIds.Where(Bases.ContainsKey).Select(id => Bases[id]);
        }
    }
}
