/*
 * Test view that fills in one sample achievement without a server. Initialize registers three
 * description texts with the language manager and schedules Setup by name. Setup then builds an
 * achievement with three levelled tasks and a status list for them before refreshing the views.
 */
using Assets.MarkUX.ViewModels.Models;
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Shared;
using System.Collections.Generic;

public class TestView : CustomView
{
    public List<AchievementPresentation> Achievements = new List<AchievementPresentation>();

    public override void Initialize()
    {
        base.Initialize();

        // Keys 2100 to 2102 are the DescriptionTextId values used by the three tasks in Setup, so
        // these texts must be loaded before Setup runs.
        LanguageManager.Instance.LoadLanguage(new Dictionary<int, string>
        {
            {2100, "Task 1 description goes here"},
            {2101, "Task 2 description goes here"},
            {2102, "Task 3 description goes here"},
        });

        // Invoke finds the method by its name string, so renaming Setup stops this call without a
        // compile error.
        Invoke("Setup", 0.01f); // delay 1 frame
    }

    public override void Setup()
    {
        // One achievement, Id 1; each status entry below refers back to it through AchievementId 1
        // and a matching Level.
        var sharedAchievement = new SharedAchievement
        {
            Id = 1,
            TitleTextId = 1,
            Tasks = new List<SharedAchievementTask>
            {
                new SharedAchievementTask
                {
                    // Rewards rise with level: 150 gold, then 1500 gold, then 1500000 metal, each
                    // with a Span whose two bounds equal its amount.
                    Level = 1,
                    DescriptionTextId = 2100,
                    Requirement = "requirement 1",
                    Rewards = new List<ISharedReward>
                    {
                        new SharedCurrencyReward
                        {
                            Type = RewardType.CurrencyReward,
                            Span = new Jalberel.Shared.Models.Util.Span(150f, 150f),
                            Resource = new SharedResource {Amount = 150f, Currency = Currency.Gold}
                        }
                    }
                },
                new SharedAchievementTask
                {
                    Level = 2,
                    DescriptionTextId = 2101,
                    Requirement = "requirement 2",
                    Rewards = new List<ISharedReward>
                    {
                        new SharedCurrencyReward
                        {
                            Type = RewardType.CurrencyReward,
                            Span = new Jalberel.Shared.Models.Util.Span(1500f, 1500f),
                            Resource = new SharedResource {Amount = 1500f, Currency = Currency.Gold }
                        }
                    }
                },
                new SharedAchievementTask
                {
                    Level = 3,
                    DescriptionTextId = 2102,
                    Requirement = "requirement 3",
                    Rewards = new List<ISharedReward>
                    {
                        new SharedCurrencyReward
                        {
                            Type = RewardType.CurrencyReward,
                            Span = new Jalberel.Shared.Models.Util.Span(1500000f, 1500000f),
                            Resource = new SharedResource {Amount = 1500000f, Currency = Currency.Metal }
                        }
                    }
                },

            }
        };

        // Every task is fully complete, but only level 1 has its reward claimed, so levels 2 and 3
        // are the cases with rewards still open.
        var sharedAchievementStatus = new List<SharedAchievementTaskStatus>
        {
            new SharedAchievementTaskStatus {Level = 1, AchievementId = 1, CompletionPercentage = 1.0f, IsRewardClaimed = true},
            new SharedAchievementTaskStatus {Level = 2, AchievementId = 1, CompletionPercentage = 1.0f, IsRewardClaimed = false},
            new SharedAchievementTaskStatus {Level = 3, AchievementId = 1, CompletionPercentage = 1.0f, IsRewardClaimed = false},
        };

        UpdateViews();
    }
}
