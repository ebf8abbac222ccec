/*
 * Settings per exploration type: an integer title and description, the allowed reward currencies
 * and grades, a civilian-only flag, and the number of civilians required.
 */
using Jalberel.Shared.Enums;

namespace Jalberel.Shared.Models.Shared
{
    public struct SharedExplorationTypeData
    {
        public int Title;
        public int Description;

        public Currency[] PossibleRewardCurrencies;
        public bool IsCivilianRewardOnly;

        public int RequiredCivilians;

        public ExplorationGrade[] PossibleExplorationGrades;
    }
}
