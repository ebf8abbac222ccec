/*
 * Holds the fixed exploration rules shared by the game: a delay for new exploration tasks, and a
 * table keyed by exploration type. Each entry gives numbered Title and Description values, the
 * civilians the task needs, the currencies it may reward and the grades it may come in. Types
 * flagged IsCivilianRewardOnly list no currencies.
 */
using System.Collections.Generic;
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Shared;

namespace Jalberel.Shared
{
    /// <summary>
    /// What each kind of exploration needs and may give, and how often new tasks come.
    /// </summary>
    public static class ExplorationSettings
    {
        /// <summary>
        /// 4 * 60 * 60 = 14400 seconds, so four hours.
        /// </summary>
        public const int NewExplorationTasksDelayInSeconds = 4 * 60 * 60;

        /// <summary>
        /// Only the reference is readonly; entries can still be changed at run time. Looking up a
        /// type that is not listed throws KeyNotFoundException. Each listed type has at least one
        /// grade: RescueCivilian is only Common and TreasureHunt only Epic.
        /// </summary>
        public static readonly Dictionary<ExplorationType, SharedExplorationTypeData> ExplorationTypesData = new Dictionary<ExplorationType, SharedExplorationTypeData>
        {
            { ExplorationType.RescueCivilian, new SharedExplorationTypeData { Title = 1, Description = 2, IsCivilianRewardOnly = true, RequiredCivilians = 1, PossibleRewardCurrencies = new Currency[0], PossibleExplorationGrades = new[] { ExplorationGrade.Common } } },
            { ExplorationType.RecruitCivilian, new SharedExplorationTypeData { Title = 3, Description = 4, IsCivilianRewardOnly = true, RequiredCivilians = 2, PossibleRewardCurrencies = new Currency[0], PossibleExplorationGrades = new[] { ExplorationGrade.Common, ExplorationGrade.Rare } } },
            { ExplorationType.ScavengeTown, new SharedExplorationTypeData { Title = 5, Description = 6, RequiredCivilians = 1, PossibleRewardCurrencies = new[] { Currency.Food, Currency.Metal }, PossibleExplorationGrades = new[] { ExplorationGrade.Common, ExplorationGrade.Rare } } },
            { ExplorationType.RobEnemy, new SharedExplorationTypeData { Title = 7, Description = 8, RequiredCivilians = 2, PossibleRewardCurrencies = new[] { Currency.Metal, Currency.Oil }, PossibleExplorationGrades = new[] { ExplorationGrade.Rare, ExplorationGrade.Epic } } },
            { ExplorationType.KillZombies, new SharedExplorationTypeData { Title = 9, Description = 10, RequiredCivilians = 3, PossibleRewardCurrencies = new[] { Currency.Food, Currency.Metal, Currency.Oil }, PossibleExplorationGrades = new[] { ExplorationGrade.Rare, ExplorationGrade.Epic } } },
            { ExplorationType.TreasureHunt, new SharedExplorationTypeData { Title = 11, Description = 12, RequiredCivilians = 2, PossibleRewardCurrencies = new[] { Currency.Gold }, PossibleExplorationGrades = new[] { ExplorationGrade.Epic } } }
        };
    }
}
