namespace Jalberel.Shared.Models.Shared
{
    /// <summary>
    /// A chat line; AllianceId is null for the global chat. Time is a server timestamp in seconds.
    /// </summary>
    public class SharedChatMessage
    {
        public int Id;
        public int UserId;
        public string UserName;
        public int UserXp;
        public int? AllianceId;
        public string AllianceName;
        public bool IsAllianceFeedMessage;
        public string Text;
        public long Time;
    }
}
