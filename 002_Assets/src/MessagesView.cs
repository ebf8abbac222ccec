/// <summary>
/// The view of the inbox and the attack and defence logs; the data it is opened with names the
/// tab to show.
/// </summary>
public class MessagesView : CustomView
{
    public override ViewType Type
    {
        get { return ViewType.Messages; }
    }

    public override void SetData(object data)
    {
        if (!(data is MessagesViewSelectedTab))
        {
            return;
        }

        switch ((MessagesViewSelectedTab) data)
        {
            case MessagesViewSelectedTab.Inbox:
                Messages.Instance.OpenInboxTab();
                break;
            case MessagesViewSelectedTab.Attack:
                Messages.Instance.OpenAttackLogTab();
                break;
            case MessagesViewSelectedTab.Defence:
                Messages.Instance.OpenDefenceLogTab();
                break;
        }
    }
}
