/*
 * Keeps the current user's achievement task statuses and the count badge on the achievement
 * button. Initialize seeds one placeholder status per task level from Globals, then asks the
 * server once for real progress. Matching server entries replace those placeholders. CollectReward
 * marks a status claimed locally, queues the server request and starts the reward animation. The
 * success handler grants currency rewards to the base, and both outcomes clear IsCollecting. Awake
 * must find the badge label before any counter update runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WelveRix.Network;
using GameAnalyticsSDK;
using JalberelViews;
using Jalberel.Shared;
using Jalberel.Shared.ApiRequests;
using Jalberel.Shared.Models.Dto;
using Jalberel.Shared.Models.Shared;
using TMPro;
using UnityEngine;
using Object = System.Object;

namespace Assets.Script.Game.Managers
{
    public class AchievementsManager : MonoBehaviour
    {
        /// <summary>
        /// Singleton set by the first instance to wake. A later instance only logs a warning and
        /// never gets the badge label.
        /// </summary>
        public static AchievementsManager Instance;

        private List<SharedAchievementTaskStatus> _statuses;
        private bool _hasLoadedStatusesFromServer;

		private TextMeshPro _achievementsCount;

        private RewardsCollector _rewardsCollector;

        private void Awake()
        {
            if (Instance == null)
            {
                Instance = this;

	            _achievementsCount = Init.Instance.UiObjectsRoot.FindChild("AchievementBtn/Count").GetComponent<TextMeshPro>();
            }
            else
            {
                Debugger.Warning("Instance already declared, that's not right. Fix it or suffer the consequences...");
            }
        }

        private void Start()
        {
            _rewardsCollector = FindObjectOfType<RewardsCollector>();
        }

        public void Initialize()
        {
            // Clearing the flag and the list makes the next status request go to the server
            // instead of returning stale cached data.
            _hasLoadedStatusesFromServer = false;
            _statuses = new List<SharedAchievementTaskStatus>();
            InitializeStatuses();

            GetAchievementTaskStatuses(result => { UpdateAchievementsIconNotificationCounter(); });
        }

        /// <summary>
        /// Levels are numbered from 1 by task position, so an achievement with three tasks yields
        /// levels 1, 2 and 3. Entries are appended to the existing list, not replacing it.
        /// </summary>
        private void InitializeStatuses()
        {
            foreach (var item in Globals.Achievements.AchievementsList)
            {
                for (var i = 0; i < item.Value.Tasks.Count; i++)
                {
                    _statuses.Add(new SharedAchievementTaskStatus
                    {
                        AchievementId = item.Key,
                        Level = i + 1
                    });
                }
            }
        }

        public void GetAchievementTaskStatuses(Action<List<SharedAchievementTaskStatus>> completed)
        {
            // After one successful load, later calls return the cached list at once with no
            // request.
            if (_hasLoadedStatusesFromServer)
            {
                completed(_statuses);
                return;
            }

            var request = new GetUserAchievementsRequest(UserObject.MyUser.Id);

            ClientRequestQueue.AddItem(request, success =>
            {
                _hasLoadedStatusesFromServer = true;
                var result = success.DataJToken.ToObject<List<SharedAchievementTaskStatus>>();
                UpdateStatuses(result);
                completed(_statuses);
            }, failure =>
            {
                Debugger.Error("Failed to retrieve achievement statuses");
                completed(_statuses);
            }, null);
        }

        /// <summary>
        /// Each server entry replaces the first local entry with the same achievement id and level.
        /// The server's object is appended, so replaced entries move to the end of the list, and
        /// server entries with no matching placeholder are dropped.
        /// </summary>
        private void UpdateStatuses(List<SharedAchievementTaskStatus> statusesWithProgress)
        {
            for (var i = 0; i < statusesWithProgress.Count; i++)
            {
                var statusFromServer = statusesWithProgress[i];
                for (var j = 0; j < _statuses.Count; j++)
                {
                    var currentStatus = _statuses[j];
                    if (statusFromServer.AchievementId == currentStatus.AchievementId &&
                        statusFromServer.Level == currentStatus.Level)
                    {
                        _statuses.Remove(currentStatus);
                        _statuses.Add(statusFromServer);
                        // Stopping after the first match also avoids continuing the inner loop
                        // over a list that was just changed.
                        break;
                    }
                }
            }
            
            UpdateAchievementsIconNotificationCounter();
        }


        public bool IsCollecting { get; set; }

        public void CollectReward(int achievementId, int level)
        {
            var status = _statuses.FirstOrDefault(p => p.AchievementId == achievementId && p.Level == level);
            if (status != null)
            {
                // Claimed is set before the server replies, so the badge count drops at once.
                status.IsRewardClaimed = true;
                UpdateAchievementsIconNotificationCounter();

                var request = new CollectAchievementRewardRequest(UserObject.MyUser.Id,
                    achievementId, level);

                // The status travels with the queued request as its passed-on object, so the
                // success handler can tell which task was collected.
                ClientRequestQueue.AddItem(request, CollectRewardSuccess, CollectRewardFailed, status);
                
                _rewardsCollector.PreStartCollectAnimation("ACHIEVEMENT REWARD");
            }
            else
            {
                Debugger.Error("Error collecting reward " + achievementId + ", " + level);
            }
        }

        private void CollectRewardSuccess(Response response)
        {
            var passedOnObject = (SharedAchievementTaskStatus) response.QueueItem.PassedOnObject;
            var task = GetAchievementTaskByLevel(passedOnObject);

            // The task description is formatted with an empty string filling its placeholder,
            // giving a readable label for the progression event.
            AnalyticsManager.SendProgressionEvent(GAProgressionStatus.Complete, "AchievementsCollect", string.Format(LanguageManager.getText(task.DescriptionTextId), string.Empty));
            
            _rewardsCollector.StartCollectAnimation(task.Rewards, () =>
            {
                IsCollecting = false;
            });

            // Only currency rewards are added to the base resources, with a multiplier of 1; other
            // reward types are only shown by the animation.
            World.Instance.CurrentBase.IncreaseResources(task.Rewards
                    .Where(p => p.Type == RewardType.CurrencyReward)
                    .Select(p => ((SharedCurrencyReward)p).Resource).ToArray(),
                1,
                GoldChangeSource.None
            );
        }

        private SharedAchievementTask GetAchievementTaskByLevel(SharedAchievementTaskStatus status)
        {
            var achievement = Globals.Achievements.AchievementsList[status.AchievementId];
            var tasks = achievement.Tasks;
            // Returns null when the achievement has no task at that level.
            return tasks.FirstOrDefault(p => p.Level == status.Level);
        }

        private void CollectRewardFailed(Response response)
        {
            Debugger.Error("Failed to collect achievement task reward");
            _rewardsCollector.CloseAnimation();
            IsCollecting = false;
        }

        public void CompleteTaskAtLevel(int achievementId, int level)
        {
            if (!_hasLoadedStatusesFromServer)
            {
                InitializeStatuses();
            }

            // Completion is set only in local state; nothing is sent to the server from here.
            var status = _statuses.FirstOrDefault(p => p.AchievementId == achievementId && p.Level == level);
            if (status != null)
            {
                status.CompletionPercentage = 1;
                status.IsCompleted = true;
                UpdateAchievementsIconNotificationCounter();
            }
            else
            {
                Debugger.Error(
                    "Failed to complete task with achievement id " + achievementId + " at level " + level +
                    " since its status could not be found");
            }
        }

		public void UpdateAchievementsIconNotificationCounter()
        {
            // The badge counts tasks that are completed, not yet claimed, and belong to an
            // achievement that is not disabled. For example, three completed tasks with one
            // claimed shows 2.
            var count = _statuses.Count(
                p => p.IsCompleted
                && !p.IsRewardClaimed 
                && !Globals.Achievements.AchievementsList[p.AchievementId].IsDisabled);

			_achievementsCount.text = count.ToString();
	        // The badge is hidden entirely when the count is zero.
	        _achievementsCount.gameObject.SetActive(count > 0);
        }
    }
}
