/*
 * Wraps a chat message with a relative arrival-time label, computed once at construction from the
 * server clock minus the message time, with "Now" given as fallback text.
 */
namespace Assets.MarkUX.ViewModels.Models
{
    using Jalberel.Shared.Models.Shared;

    public class ChatMessagePresentation
    {
        public ChatMessagePresentation(SharedChatMessage message)
        {
            Message = message;
            ArrivalTimeText = FormatTime.GetTwoMostSignificant((int)(Server.TimeStamp - Message.Time), "Now");
        }

        public SharedChatMessage Message;

        public string ArrivalTimeText;
    }
}
