/*
 * Wraps one direct message for an inbox row, with its unread flag and a relative sent time
 * computed once at construction from the server clock.
 */
using Jalberel.Shared;
using Jalberel.Shared.Models.Shared;
using UnityEngine;

/// <summary>
/// Used for Direct Messages Only
/// </summary>
public class InboxListItem
{
    public SharedMessage Message;
    public string Time;
    public bool IsNotRead;

    public InboxListItem(SharedMessage message)
    {
        Message = message;
        IsNotRead = !message.IsRead;

        var timeDiff = (int)(Server.TimeStamp - message.SentTime);
        Time = FormatTime.GetTwoMostSignificant(timeDiff, "Now");
    }
}
