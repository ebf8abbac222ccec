// Stand-in for the game's server (the real server is not rebuilt): the handlers for research, exploration and achievements.
// Research: begin a skill's next level at a research center (its costs are spent, it is due after the
// level's research time) and speed it up with gold. Exploration: begin, cancel, speed up (gold) and
// collect a base's exploration task; the rewards go into the storage (gold to the user, civilians into the
// user's pool, pushed as a "/users/{id}/civilians" event). Achievements: collect a completed task's rewards.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;

namespace Jalberel.Stubs.Server
{
    public static partial class Handlers
    {
        private const int ResearchCenterObjectId = 14;
        private const int CurrencyRewardType = 0, CivilianRewardType = 1;

        private static void RegisterResearch(Router r)
        {
            r.Add(Verb.Post, "/research/{researchCenterId}/skill/{skillId}", BeginResearch);
            r.Add(Verb.Patch, "/research/{researchCenterId}/skill/{skillId}", SpeedUpResearch);
            r.Add(Verb.Patch, "/bases/{baseId}/exploration/{explorationId}", PatchExploration);
            r.Add(Verb.Get, "/users/{userId}/achievements/{achievementId}/collect/{level}", CollectAchievementReward);
        }

        // ---- research ----

        /// <summary>
        /// POST: researches the skill's next level (index = points). Refused (400) when another research
        /// runs, the skill is fully researched, the center's level is below RequiredBuildingLevel, the
        /// prerequisite skill has no points, or the level's costs are not all stored. Answers the status.
        /// </summary>
        private static JToken BeginResearch(ApiCall c)
        {
            var center = ResearchCenter(c);
            var skill = ResearchSkill(c);
            var user = c.User;
            SettleResearch(c, user);
            if (user.Research.OfType<JObject>().Any(s => (bool?)s["IsResearching"] == true))
            {
                throw new ApiError(HttpStatusCode.BadRequest, "A research is already running");
            }

            var status = ResearchStatus(user, (int)skill["Id"], true);
            int points = (int?)status["Points"] ?? 0;
            var costs = skill["CostsPerLevel"] as JArray ?? new JArray();
            if (points >= costs.Count) throw new ApiError(HttpStatusCode.BadRequest, "Skill fully researched");
            int centerLevel = center.AvailableFrom > c.Now ? center.InternalLevel - 1 : center.InternalLevel;
            if (centerLevel < ((int?)skill["RequiredBuildingLevel"] ?? 0))
            {
                throw new ApiError(HttpStatusCode.BadRequest, "Research center level too low");
            }

            var prerequisite = (int?)skill["PrerequisiteSkillId"];
            if (prerequisite != null && ((int?)ResearchStatus(user, prerequisite.Value, false)?["Points"] ?? 0) <= 0)
            {
                throw new ApiError(HttpStatusCode.BadRequest, "Prerequisite skill not researched");
            }

            var b = c.State.Bases[center.BaseId];
            Spend(c, b, (costs[points] as JArray ?? new JArray()).Select(ToResource).ToList(), 1);
            var times = skill["ResearchTimePerLevel"] as JArray;
            status["IsResearching"] = true;
            status["StartTime"] = c.Now;
            status["AvailableFrom"] = c.Now + (times != null && points < times.Count ? (int)times[points] : 0);
            return status;
        }

        /// <summary>PATCH {AvailableFrom}: finishes the running research of the skill now for gold (the client's price); answers the status.</summary>
        private static JToken SpeedUpResearch(ApiCall c)
        {
            ResearchCenter(c);
            var skill = ResearchSkill(c);
            var status = ResearchStatus(c.User, (int)skill["Id"], false);
            if (status == null || (bool?)status["IsResearching"] != true)
            {
                throw new ApiError(HttpStatusCode.BadRequest, "The skill is not being researched");
            }

            // Time left as the client reckons it: the level's research time scaled by the part of the window left.
            long start = (long)status["StartTime"], end = (long)status["AvailableFrom"];
            int points = (int?)status["Points"] ?? 0;
            var times = skill["ResearchTimePerLevel"] as JArray;
            float ratio = end > start ? (end - c.Now) / (float)(end - start) : 0;
            int timeLeft = (int)Math.Floor((times != null && points < times.Count ? (int)times[points] : 0) * ratio);
            PayGold(c.User, SpeedupCost(timeLeft));

            status["Points"] = points + 1;
            status["IsResearching"] = false;
            status["AvailableFrom"] = c.Now;
            return status;
        }

        /// <summary>A research whose time is up is done: one more point.</summary>
        private static void SettleResearch(ApiCall c, UserRecord user)
        {
            foreach (JObject status in user.Research.OfType<JObject>())
            {
                if ((bool?)status["IsResearching"] == true && ((long?)status["AvailableFrom"] ?? 0) <= c.Now)
                {
                    status["Points"] = ((int?)status["Points"] ?? 0) + 1;
                    status["IsResearching"] = false;
                }
            }
        }

        private static WorldObjectRecord ResearchCenter(ApiCall c)
        {
            var id = c.LongParam("researchCenterId");
            var center = c.State.BasesOf(c.User).SelectMany(b => b.WorldObjects).FirstOrDefault(o => o.Id == id);
            if (center == null || center.ObjectId != ResearchCenterObjectId)
            {
                throw new ApiError(HttpStatusCode.NotFound, "No research center " + id);
            }

            return center;
        }

        private static JObject ResearchSkill(ApiCall c)
        {
            var skill = c.State.GameData["Assets"]["ResearchSkills"]?[c.Params["skillId"]] as JObject;
            if (skill == null) throw new ApiError(HttpStatusCode.NotFound, "No research skill " + c.Params["skillId"]);
            return skill;
        }

        private static JObject ResearchStatus(UserRecord user, int skillId, bool create)
        {
            var status = user.Research.OfType<JObject>().FirstOrDefault(s => (int?)s["ResearchSkillId"] == skillId);
            if (status == null && create)
            {
                status = new JObject
                {
                    ["ResearchSkillId"] = skillId, ["Points"] = 0, ["IsResearching"] = false, ["StartTime"] = 0L, ["AvailableFrom"] = 0L
                };
                user.Research.Add(status);
            }

            return status;
        }

        /// <summary>
        /// GameBalanceHandler.GetExplorationTime's research bonus: the factor of the level reached in each
        /// researched skill that modifies ExploreTime (ModifierType 4).
        /// </summary>
        private static float ExploreTimeFactor(ApiCall c)
        {
            SettleResearch(c, c.User);
            float factor = 1;
            foreach (JObject status in c.User.Research.OfType<JObject>())
            {
                var skill = c.State.GameData["Assets"]["ResearchSkills"]?[(string)status["ResearchSkillId"]];
                int points = (int?)status["Points"] ?? 0;
                if (skill != null && (int?)skill["ModifierType"] == 4 && points > 0)
                {
                    factor *= (float)skill["ModifierItemAtLevel"][points - 1]["Value"];
                }
            }

            return factor;
        }

        // ---- exploration ----

        /// <summary>
        /// PATCH of an exploration task; what changes is told by the key sent: IsCollected=true
        /// (collect a finished task's rewards), AvailableFrom (finish now for gold), StartTime 1 (begin:
        /// due after Duration less the research bonus) or 0 (cancel a running task). Answers the task.
        /// </summary>
        private static JToken PatchExploration(ApiCall c)
        {
            var b = OwnBase(c);
            var id = c.IntParam("explorationId");
            var task = b.Exploration.OfType<JObject>().FirstOrDefault(t => (int?)t["Id"] == id);
            if (task == null) throw new ApiError(HttpStatusCode.NotFound, "No exploration " + id + " in base " + b.Id);
            long start = (long?)task["StartTime"] ?? 0, end = (long?)task["AvailableFrom"] ?? 0;
            bool collected = (bool?)task["IsCollected"] == true;
            bool exploring = start > 0 && end > c.Now;

            if (c.Has("IsCollected"))
            {
                if (!c.Get<bool>("IsCollected")) throw new ApiError(HttpStatusCode.BadRequest, "Bad IsCollected");
                if (collected || start <= 0 || exploring) throw new ApiError(HttpStatusCode.BadRequest, "The exploration is not finished");
                GiveRewards(c, b, task["Rewards"] as JArray);
                task["IsCollected"] = true;
            }
            else if (c.Has("AvailableFrom"))
            {
                if (!exploring) throw new ApiError(HttpStatusCode.BadRequest, "The exploration is not running");
                PayGold(c.User, SpeedupCost((int)(end - c.Now)));
                task["AvailableFrom"] = c.Now;
            }
            else if (c.Get<int>("StartTime") != 0)
            {
                if (collected || start > 0) throw new ApiError(HttpStatusCode.BadRequest, "The exploration was already begun");
                task["StartTime"] = c.Now;
                task["AvailableFrom"] = c.Now + (int)(((int?)task["Duration"] ?? 0) * ExploreTimeFactor(c));
            }
            else
            {
                if (!exploring) throw new ApiError(HttpStatusCode.BadRequest, "The exploration is not running");
                task["StartTime"] = 0L;
                task["AvailableFrom"] = 0L;
            }

            return task;
        }

        // ---- achievements ----

        /// <summary>GET .../collect/{level}: gives a completed, unclaimed achievement task's rewards; answers the status.</summary>
        private static JToken CollectAchievementReward(ApiCall c)
        {
            var user = OwnUser(c);
            int achievementId = c.IntParam("achievementId"), level = c.IntParam("level");
            var status = user.Achievements.OfType<JObject>().FirstOrDefault(s => (int?)s["AchievementId"] == achievementId && (int?)s["Level"] == level);
            var task = (c.State.GameData["Assets"]["Achievements"]?[achievementId.ToString()]?["Tasks"] as JArray)?
                .OfType<JObject>().FirstOrDefault(t => (int?)t["Level"] == level);
            if (status == null || task == null) throw new ApiError(HttpStatusCode.NotFound, "No achievement " + achievementId + " level " + level);
            if ((bool?)status["IsCompleted"] != true) throw new ApiError(HttpStatusCode.BadRequest, "The achievement is not completed");
            if ((bool?)status["IsRewardClaimed"] == true) throw new ApiError(HttpStatusCode.BadRequest, "The reward was already claimed");

            GiveRewards(c, c.State.BasesOf(user).First(), task["Rewards"] as JArray);
            status["IsRewardClaimed"] = true;
            return status;
        }

        // ---- helpers ----

        /// <summary>GameBalanceHandler.SpeedupCostNeverFree: ceil((0.016 × seconds left)^0.75) gold, 0 when no time is left.</summary>
        private static int SpeedupCost(int secondsLeft)
        {
            return secondsLeft <= 0 ? 0 : (int)Math.Ceiling(Math.Pow(0.016f * secondsLeft, 0.75));
        }

        private static void PayGold(UserRecord user, int amount)
        {
            if (user.Gold < amount) throw new ApiError(HttpStatusCode.BadRequest, "Not enough gold");
            user.Gold -= amount;
        }

        /// <summary>Currency rewards into the base's storage (gold and mutagen to the user); civilian rewards into the user's pool.</summary>
        private static void GiveRewards(ApiCall c, BaseRecord b, JArray rewards)
        {
            var user = c.State.Users[b.UserId];
            foreach (JObject reward in (rewards ?? new JArray()).OfType<JObject>())
            {
                int type = (int?)reward["Type"] ?? CurrencyRewardType;
                if (type == CurrencyRewardType && reward["Resource"] != null)
                {
                    Refund(c, b, new List<ResourceRecord> { ToResource(reward["Resource"]) }, 1);
                }
                else if (type == CivilianRewardType)
                {
                    for (int i = 0; i < ((int?)reward["Count"] ?? 0); i++)
                    {
                        var civilian = new JObject
                        {
                            ["Id"] = (int)c.State.NextObjectId(), ["Name"] = "Civilian", ["Level"] = 1, ["UserId"] = user.Id,
                            ["BaseId"] = b.Id, ["AvailableFrom"] = c.Now, ["Created"] = c.Now
                        };
                        user.CivilianPool.Add(civilian);
                        c.Hub?.PushEvent(user.Id, "POST", "/users/" + user.Id + "/civilians", civilian);
                    }
                }
            }
        }
    }
}
