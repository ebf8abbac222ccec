/// <summary>
/// Tab of the messages view; Inbox is the one shown first.
/// </summary>
public enum MessagesViewSelectedTab
{
    Inbox,
    Attack,
    Defence
}
