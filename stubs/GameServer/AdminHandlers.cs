// Stand-in for the game's server (the real server is not rebuilt): the handlers for the admin commands of development builds.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Jalberel.Stubs.Server
{
    public static partial class Handlers
    {
        // The amounts JalberelGame.AdminFillUpResourcesInBaseSuccess keeps the user at.
        private const int AdminGoldTarget = 3000, AdminMutagenTarget = 300000;

        private static void RegisterAdmin(Router r)
        {
            r.Add(Verb.Get, "/admin/resources", AdminFillUpResources);
            r.Add(Verb.Get, "/admin/levelup", AdminLevelUp);
        }

        /// <summary>
        /// Fills every storage building (not the producers) of the session user's bases to its capacity
        /// and tops gold and mutagen up to their targets; answers what was added, as SharedResource[]
        /// {Currency, Amount}, one entry a currency.
        /// </summary>
        private static JToken AdminFillUpResources(ApiCall c)
        {
            var added = new Dictionary<int, float>();
            foreach (var b in c.State.BasesOf(c.User))
            {
                foreach (var o in b.WorldObjects)
                {
                    var currency = c.State.StorageCurrency(o.ObjectId);
                    if (currency == null || IsProducer(c.State, o)) continue;
                    float room = Math.Max(0, c.State.MaxStorage(o) - o.Storage);
                    o.Storage += room;
                    float sum;
                    added.TryGetValue(currency.Value, out sum);
                    added[currency.Value] = sum + room;
                }
            }

            int gold = Math.Max(AdminGoldTarget - c.User.Gold, 0);
            int mutagen = Math.Max(AdminMutagenTarget - c.User.Mutagen, 0);
            c.User.Gold += gold;
            c.User.Mutagen += mutagen;
            added[Gold] = gold;
            added[Mutagen] = mutagen;
            return new JArray(added.OrderBy(p => p.Key).Select(p => new JObject { ["Currency"] = p.Key, ["Amount"] = p.Value }));
        }

        /// <summary>
        /// Data {Level?}: sets the session user's xp to the first xp of that level, or of the next level
        /// when none is given; answers the new xp.
        /// </summary>
        private static JToken AdminLevelUp(ApiCall c)
        {
            int level = c.Has("Level") ? c.Get<int>("Level") : XpToLevel(c.State, c.User.Xp) + 1;
            c.User.Xp = LevelToXp(c.State, level);
            return c.User.Xp;
        }

        // The level curve of 001 GameBalanceHandler: the XpLevels table, then level^2.9 beyond it.
        private static int LevelToXp(ServerState state, int level)
        {
            var table = (JArray)state.GameData["XpLevels"];
            level = Math.Max(level, 1);
            return level <= table.Count ? (int)table[level - 1] : (int)Math.Pow(level, 2.90f);
        }

        private static int XpToLevel(ServerState state, int xp)
        {
            int level = 1;
            while (xp >= LevelToXp(state, level + 1)) level++;
            return level;
        }
    }
}
