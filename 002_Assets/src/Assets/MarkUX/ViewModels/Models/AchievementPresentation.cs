/*
 * Holds the display state for one achievement: title, description, reward amount and currency
 * flags, progress slider, collect button state and star sprites. A new instance starts disabled
 * with only the achievement set. Update turns it on when it gets a non-empty status list and hands
 * that list to SetStatus. SetStatus picks the level to show, fills every text and flag from that
 * level's task, and ends with InitializeStars, which reads the Status it has just set. Text comes
 * from LanguageManager and sprites from SpriteManager.Instance.
 */
namespace Assets.MarkUX.ViewModels.Models
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using global::Jalberel.Shared.Enums;
    using global::Jalberel.Shared.Models.Shared;

    using global::MarkUX;
    using global::MarkUX.Views;

    using UnityEngine;

    public class AchievementPresentation
    {
        public AchievementPresentation(SharedAchievement achievement)
        {
            Achievement = achievement;
            IsEnabled = false;
        }

        public SharedAchievement Achievement;

        public SharedAchievementTaskStatus Status;

        public string SliderText;

        public string TaskTitle;

        public string TaskDescription;

        public string ButtonCollectText;

        public string RewardText;

        public Sprite Medal;

        public Sprite SmallGoldIcon;

        public global::MarkUX.Views.Image MedalImage;

        public global::MarkUX.Views.Button RewardButton;

        public bool IsRewardButtonDisabled;

        public bool IsEnabled;

        public float CompletionPercentage;

        public Sprite BackgroundStars;

        public Sprite CompletedStars;
            
        public bool ShowRewardMutagen;

        public bool ShowRewardFood;
        public bool ShowRewardOil;
        public bool ShowRewardMetal;
        public bool ShowRewardGold;

        /// <summary>
        /// Used as a short debug label; Achievement must be non-null here or the Id access throws.
        /// </summary>
        public override string ToString()
        {
            return string.Format("AchievementId: {0} IsRewardButtonDisabled: {1}", this.Achievement.Id, this.IsRewardButtonDisabled);
        }

        private void SetStatus(List<SharedAchievementTaskStatus> achievementStatuses)
        {
            // Picks the lowest-level status whose reward is unclaimed. For example, with levels 1
            // and 2 claimed and level 3 unclaimed, level 3 is chosen. If every reward is claimed,
            // it falls back to the last status in list order, not level order.
            Status = achievementStatuses.OrderBy(p => p.Level).FirstOrDefault(p => p.IsRewardClaimed == false) ?? achievementStatuses.LastOrDefault();

            // With no status selected, a level-1 status at 0% progress is shown.
            if (Status == null)
            {
                Status = new SharedAchievementTaskStatus { Level = 1, AchievementId = Achievement.Id, CompletionPercentage = 0, IsRewardClaimed = false, CurrentValue = "0" };
            }
            else
            {
                if (Status.IsRewardClaimed)
                {
                    // When the chosen status is claimed and a further task exists, a fresh
                    // unclaimed status for the next level is made at 0%. On the last level the
                    // claimed status is kept, so the button reads COMPLETED.
                    if (Status.Level < Achievement.Tasks.Count)
                    {
                        Status = new SharedAchievementTaskStatus { Level = Status.Level + 1, AchievementId = Achievement.Id, CompletionPercentage = 0, IsRewardClaimed = false, CurrentValue = "0" };
                    }
                }
            }

            // Level is 1-based, so level 1 maps to Tasks[0]; a level above Tasks.Count throws.
            var task = Achievement.Tasks[Status.Level - 1];
            // First throws if the task has no currency reward with a positive amount.
            var reward = task.Rewards.OfType<SharedCurrencyReward>().First(x => x.Resource.Amount > 0);

            this.TaskTitle = LanguageManager.getText(Achievement.TitleTextId);
            this.TaskDescription = string.Format(LanguageManager.getText(task.DescriptionTextId), task.Requirement);
            this.ButtonCollectText = this.Status.IsRewardClaimed ? "COMPLETED" : "COLLECT";

            this.RewardText = Util.FormatComma((int)reward.Resource.Amount);

            // The button is enabled only when the level is completed and not yet claimed.
            this.IsRewardButtonDisabled = !this.Status.IsCompleted || Status.IsCompleted && Status.IsRewardClaimed;

            // CompletionPercentage is a fraction and the cast truncates, so 0.456 becomes "45%".
            this.SliderText = (int)(Status.CompletionPercentage * 100) + "%";
            this.CompletionPercentage = Status.CompletionPercentage;

            // Other reward types leave the currency flags at their previous values.
            if (reward.Type == RewardType.CurrencyReward)
            {
                ShowRewardFood = reward.Resource.Currency == Currency.Food;
                ShowRewardMetal = reward.Resource.Currency == Currency.Metal;
                ShowRewardOil = reward.Resource.Currency == Currency.Oil;
                ShowRewardMutagen = reward.Resource.Currency == Currency.Mutagen;
                ShowRewardGold = reward.Resource.Currency == Currency.Gold;
            }

            InitializeStars();
        }

        private void InitializeStars()
        {
            var taskCount = Achievement.Tasks.Count;
            // Counts the earned stars. A completed status counts its own level, otherwise one
            // fewer; level 3 not completed gives 2.
            var level = this.Status.IsCompleted ? Status.Level : Status.Level - 1;
            // Star sprites exist only for 1, 3 or 5 tasks; any other count throws.
            if (taskCount == 1)
            {
                BackgroundStars = SpriteManager.Instance.Sprites["mission_star_bg_1"];

                if (level > 0)
                {
                    CompletedStars = SpriteManager.Instance.Sprites["mission_star_" + level];
                }
            }
            else if (taskCount == 3)
            {
                BackgroundStars = SpriteManager.Instance.Sprites["mission_star_bg_3"];

                if (level > 0)
                {
                    CompletedStars = SpriteManager.Instance.Sprites["mission_star_3_" + level];
                }
            }
            else if (taskCount == 5)
            {
                BackgroundStars = SpriteManager.Instance.Sprites["mission_star_bg_5"];

                if (level > 0)
                {
                    CompletedStars = SpriteManager.Instance.Sprites["mission_star_5_" + level];
                }
            }
            else
            {
                throw new NotImplementedException("Achievement task-count " + taskCount + " not supported");
            }
        }

        /// <summary>
        /// A null or empty list changes nothing, so IsEnabled and all derived text keep their
        /// earlier values.
        /// </summary>
        public void Update(List<SharedAchievementTaskStatus> achievementStatuses)
        {
            if (achievementStatuses != null && achievementStatuses.Count > 0)
            {
                this.IsEnabled = true;
                SetStatus(achievementStatuses);
            }
        }
    }
}
