/*
 * Keeps the client's list of research statuses, fills it from a server response and reacts when a
 * research completes. InitializeStatus parses the list and re-applies modifiers for points already
 * earned. It then publishes a completion message for each finished research, or schedules one for
 * later. OnResearchCompleted, subscribed in Start, receives these messages, including those
 * published during InitializeStatus. It raises the skill's points, applies the newly earned
 * modifier and updates the view, the alert and the idle indicator. BeginResearch marks a skill as
 * researching locally.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Script.Utility.Messaging.MessageTypes;
using WelveRix.Network;
using Newtonsoft.Json.Linq;
using Jalberel.Shared.Enums;
using static Jalberel.Shared.Globals;
using Jalberel.Shared.Handlers.Modifiers;
using Jalberel.Shared.Models.Shared;
using Jalberel.Shared.Services;
using UnityEngine;

namespace Assets.Script.Game.Research
{
    public class ResearchManager : MonoBehaviour
    {
        /// <summary>
        /// Set by the first instance to wake; any later instance only logs a warning and leaves it
        /// unchanged.
        /// </summary>
        public static ResearchManager Instance;
        /// <summary>
        /// Null until InitializeStatus runs; GetStatusBySkillId tolerates that, while
        /// GetActiveResearchStatus and BeginResearch need the list to exist.
        /// </summary>
        public List<SharedResearchStatus> Status { get; set; }
        /// <summary>
        /// Optional; completion only updates it when one has been assigned.
        /// </summary>
        public ResearchView ResearchView { get; set; }

        private void Awake()
        {
            if (Instance == null)
            {
                Instance = this;
            } else
            {
                Debugger.Warning("Instance already declared, that's not right. Fix it or suffer the consequences...");
            }
        }

        void Start()
        {
            MessageHub.Instance.Subscribe<TinyResearchCompletedMessage>(OnResearchCompleted);
        }

        private void OnResearchCompleted(TinyResearchCompletedMessage message)
        {
            var skillId = message.ResearchSkillId;
            // message.Points holds the level before completion, so the skill moves one level up:
            // Points 2 in the message gives the status 3 points.
            var points = message.Points + 1;

            var skill = Jalberel.Shared.Globals.Research.Skills[skillId];
            var title = LanguageManager.getText(skill.TitleTextId);

            // Expects a status for the skill to exist already, since its fields are written
            // without a null check.
            var status = GetStatusBySkillId(skillId);
            status.Points = points;
            status.IsResearching = false;
            // With AvailableFrom at the current server time the skill fails the future-time test
            // in GetActiveResearchStatus, so it no longer counts as active.
            status.AvailableFrom = Server.TimeStamp;

            if (ResearchView != null)
            {
                ResearchView.CompleteResearch(skillId);
            }

            AlertsManager.Instance.Add(string.Format(LanguageManager.getText(2905), title), HudAlertType.Info, HudAlertDuration.Normal);
            Building.ShowIdleIndicatorForBuilding(GameObjectId.ResearchCenter);

            // The modifier for the newly reached level sits at zero-based index message.Points.
            // Example: with three level entries, completing from Points 2 applies entry 2, while
            // completing from Points 3 applies nothing.
            if (message.Points < skill.ModifierItemAtLevel.Count)
            {
                var key = skill.ModifierKey;
                var type = skill.ModifierType;
                var value = skill.ModifierItemAtLevel[message.Points];
                var handler = new ModifierHandlerHelper()
                {
                    ModifierHandler = ServiceLocator<IModifierHandler>.Service
                };
                handler.AddOrUpdate(key, type, value);
            }
        }

        public SharedResearchStatus GetStatusBySkillId(int skillId)
        {
            // Returns null both when no status matches and when Status has not been loaded.
            return Status?.FirstOrDefault(p => p.ResearchSkillId == skillId);
        }

        public int GetPointsBySkillId(int skillId)
        {
            var status = GetStatusBySkillId(skillId);
            // A skill with no status yet counts as zero points.
            var points = status?.Points ?? 0;

            return points;
        }

        public SharedResearchStatus GetActiveResearchStatus()
        {
            var status = Status;
            int now = Server.TimeStamp;
            // Active means still researching and not yet past its completion time; a research that
            // has run out but is still flagged as researching is not returned.
            var active = status.FirstOrDefault(p => p.IsResearching && p.AvailableFrom > now);

            return active;
        }

        #region Initialization

        public void InitializeStatus(Response response)
        {
            Status = ParseResearchStatuses(response);
            // Modifiers for levels already earned are applied before completions are handled, so a
            // finished research adds only its new level in OnResearchCompleted. Example: a
            // finished status with 2 points gets entries 0 and 1 here and entry 2 on completion.
            AddModifiers(Status);
            HandleStatusStates(Status);

            // Finished researches already fail the time test, so only one still in progress keeps
            // the idle indicator hidden.
            var active = GetActiveResearchStatus();
            if (active == null)
            {
                Building.ShowIdleIndicatorForBuilding(GameObjectId.ResearchCenter);
            }
        }

        private List<SharedResearchStatus> ParseResearchStatuses(Response response)
        {
            return response.DataJToken.ToObject<List<SharedResearchStatus>>();
        }

        private void AddModifiers(List<SharedResearchStatus> statuses)
        {
            for (var i = 0; i < statuses.Count; i++)
            {
                var status = statuses[i];
                // Skills with no earned points carry no modifiers.
                if (status.Points <= 0)
                {
                    continue;
                }

                var skill = Jalberel.Shared.Globals.Research.Skills[status.ResearchSkillId];
                // If the stored points exceed the number of level entries, no modifier is applied
                // for that skill at all; otherwise every level from 0 to Points - 1 is added in
                // order.
                if (status.Points <= skill.ModifierItemAtLevel.Count)
                {
                    var handler = new ModifierHandlerHelper();
                    handler.ModifierHandler = ServiceLocator<IModifierHandler>.Service;
                    for (var k = 0; k < status.Points; k++)
                    {
                        handler.AddOrUpdate(skill.ModifierKey, skill.ModifierType, skill.ModifierItemAtLevel[k]);
                    }
                }                    
            }
        }

        private void HandleStatusStates(List<SharedResearchStatus> statuses)
        {
            int now = Server.TimeStamp;
            for (var j = 0; j < statuses.Count; j++)
            {
                var status = statuses[j];
                if (status.IsResearching && status.AvailableFrom <= now) //is finished
                {
                    // The completion goes through the message hub to OnResearchCompleted instead
                    // of being applied here, so the same path runs as for a live completion.
                    MessageHub.Instance.Publish(new TinyResearchCompletedMessage(this)
                    {
                        ResearchSkillId = status.ResearchSkillId,
                        Points = status.Points
                    });
                }
                else if (status.AvailableFrom > now) //Preparing for next research
                {
                    // This branch also catches statuses that are not researching but have a future
                    // AvailableFrom. The delay is the remaining seconds: with now 1000 and
                    // AvailableFrom 1090 the message fires after 90 seconds.
                    ScheduleManager.Instance.QueueItem((int)ScheduleType.Research, new QueueItem()
                    {
                        ItemId = status.ResearchSkillId,
                        Delay = TimeSpan.FromSeconds(status.AvailableFrom - now),
                        Message = new TinyResearchCompletedMessage(this)
                        {
                            ResearchSkillId = status.ResearchSkillId,
                            Points = status.Points
                        }
                    });

                    // InitializeStatus passes Status itself, so this lookup returns the same
                    // object as status.
                    var stat = GetStatusBySkillId(status.ResearchSkillId);
                    // Takes the first research center in the current base; First throws if the
                    // base has none.
                    var building = (PlayerBuildingObject)World.Instance.CurrentBase.GetBuildingObjectsOfType(GameObjectId.ResearchCenter).First();
                    UIBase.SetBuildingHuds(building, stat.StartTime, stat.AvailableFrom, ProgressType.Research);
                }
            }                        
        }
        #endregion

        #region Actions

        public void BeginResearch(int skillId, long completionTime)
        {
            AnalyticsManager.SendProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Start, "Research", skillId.ToString());
            Building.HideIdleIndicatorForBuilding(GameObjectId.ResearchCenter);
            var status = GetStatusBySkillId(skillId);
            // A skill researched for the first time gets a new entry appended to Status, which
            // therefore must already be loaded.
            if (status == null)
            {
                status = new SharedResearchStatus()
                {
                    ResearchSkillId = skillId
                };
                Status.Add(status);
            }

            status.StartTime = Server.TimeStamp;
            // completionTime is added to the server time stamp, so it is in the same unit, which
            // HandleStatusStates treats as seconds.
            status.AvailableFrom = status.StartTime + completionTime;
            status.IsResearching = true;
        }

        #endregion Actions
    }
}
