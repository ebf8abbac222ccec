using Jalberel.Shared.Enums;

namespace Jalberel.Shared.Models.Shared
{
    /// <summary>
    /// A message in a user's inbox; SentTime is a server timestamp in seconds.
    /// </summary>
    public class SharedMessage
    {
        public int Id;
        public MessageType Type;
        public int UserId;
        public string UserName;
        public int ToUserId;
        public string Content;
        public int AttackReportId;
        public long SentTime;
        public bool IsRead;
    }
}
