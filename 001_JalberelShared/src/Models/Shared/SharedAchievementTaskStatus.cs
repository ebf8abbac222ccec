namespace Jalberel.Shared.Models.Shared
{
    /// <summary>
    /// How far a user is with one level of an achievement.
    /// </summary>
    public class SharedAchievementTaskStatus
    {
        public int AchievementId;
        public int Level;
        public float CompletionPercentage;
        public string CurrentValue;
        public bool IsCompleted;
        public bool IsRewardClaimed;
    }
}
