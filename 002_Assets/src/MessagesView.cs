using System.Collections.Generic;
using BestHTTP.Extensions;
using MarkUX.Views;

/// <summary>
/// The view of the inbox and the attack and defence logs; the data it is opened with names the
/// tab to show, the inbox when it names none. Messages draws the tab's rows into InboxItems or
/// ReportItems.
/// </summary>
public class MessagesView : CustomView
{
    public List<InboxListItem> InboxItems = new List<InboxListItem>();
    public List<AttackDefenceReportListItem> ReportItems = new List<AttackDefenceReportListItem>();

    public bool InboxView = true;
    public bool ReportView;

    public override ViewType Type
    {
        get { return ViewType.Messages; }
    }

    public override void SetData(object data)
    {
        var tab = data is MessagesViewSelectedTab ? (MessagesViewSelectedTab) data : MessagesViewSelectedTab.Inbox;

        switch (tab)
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

    public void ShowInbox(List<InboxListItem> items)
    {
        InboxItems.Clear();
        InboxItems.AddRange(items);
        SetChanged(() => InboxItems);

        SetValue(() => InboxView, true);
        SetValue(() => ReportView, false);
    }

    public void ShowReports(List<AttackDefenceReportListItem> items)
    {
        ReportItems.Clear();
        ReportItems.AddRange(items);
        SetChanged(() => ReportItems);

        SetValue(() => InboxView, false);
        SetValue(() => ReportView, true);
    }

    /// <summary>
    /// Button names are 1-based positions in InboxItems; the chosen message is read.
    /// </summary>
    public void OnInboxSelection(CustomButton button)
    {
        if (InputManager.Instance.IsDragging && InputManager.Instance.DragDistance > 15)
            return;
        if (button.Name == null)
            return;

        var item = InboxItems[button.Name.ToInt32(0) - 1];
        Messages.Instance.ReadMessage(item.Message.Id);
    }

    /// <summary>
    /// Button names are 1-based positions in ReportItems; the chosen report opens in the attack
    /// summary.
    /// </summary>
    public void OnReportSelection(CustomButton button)
    {
        if (InputManager.Instance.IsDragging && InputManager.Instance.DragDistance > 15)
            return;
        if (button.Name == null)
            return;

        var item = ReportItems[button.Name.ToInt32(0) - 1];
        Messages.Instance.OpenAttackReportScreen(item.Report);
    }

    #region UI Buttons

    public void TabSelectionChanged(CustomButton button)
    {
        switch (button.Id)
        {
            case "InboxButton":
                Messages.Instance.OpenInboxTab();
                break;
            case "AttackButton":
                Messages.Instance.OpenAttackLogTab();
                break;
            case "DefenceButton":
                Messages.Instance.OpenDefenceLogTab();
                break;
        }
    }

    public void CloseClick()
    {
        ViewManager.Instance.CloseView();
    }

    #endregion
}
