/*
 * Keeps the client's inbox messages, alliance invite requests and attack reports, fetches them
 * from the server and draws the messages view. Each Get method queues a server request, and its
 * success handler sorts the result and publishes it on the message hub. The subscriptions made in
 * Start merge published items into the lists and redraw the view if it is open. Drawing fills the
 * pooled child rows with invites first, then non-report messages, and passes list items to the
 * view's ShowInbox or ShowReports. A static Instance is set in Awake.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.MarkUX.ViewModels.Models;
using Assets.Script.Utility;
using Assets.Script.Utility.Messaging.MessageTypes;
using WelveRix.Network;
using Newtonsoft.Json;
using Jalberel.Shared;
using Jalberel.Shared.ApiRequests;
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;
using Jalberel.Shared.Models.Shared;
using Jalberel.Shared.Services;
using UnityEngine;
using System.Linq.Expressions;

public class Messages : MonoBehaviour
{
    #region Private Fields

    /// <summary>
    /// Caps the rows drawn. SetupInboxMessages indexes pool rows up to MessageLimit - 1, so this
    /// object needs at least that many children.
    /// </summary>
    private const int MessageLimit = 30;
    private bool _playerHasAttacked;

    private MessagesViewSelectedTab _selectedTab = MessagesViewSelectedTab.Inbox;

    private readonly List<GameObject> _poolItems = new List<GameObject>(MessageLimit);

    #endregion

    #region Public

    /// <summary>
    /// Only the Inbox tab draws into the pooled rows; the attack and defence tabs leave them as
    /// they are.
    /// </summary>
    public void SetupMessages()
    {
        switch (_selectedTab)
        {
            case MessagesViewSelectedTab.Inbox:
                SetupInboxMessages();
                break;
        }
    }

    #endregion

    #region Unity

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Debugger.Error("Instance already declared, that's not right. Fix it or suffer the consequences...", Debugger.LogCategory.None);
        }

        // The pooled rows are this object's children in the scene.
        foreach (Transform child in transform) _poolItems.Add(child.gameObject);
    }

    private void Start()
    {
        // The lists the rows are drawn from take what is fetched and pushed, newest first, each id once;
        // the open view shows them.
        MessageHub.Instance.Subscribe<TinyInboxMessage>(m => { Inbox.InsertRange(0, m.Messages.Where(x => Inbox.All(y => y.Id != x.Id)).ToList()); RefreshOpenView(); });
        // Invite requests are appended at the end rather than put in front, but the same rule
        // drops ids already held.
        MessageHub.Instance.Subscribe<TinyInviteRequestMessage>(m => { InviteRequests.AddRange(m.Messages.Where(x => InviteRequests.All(y => y.Id != x.Id)).ToList()); RefreshOpenView(); });
        MessageHub.Instance.Subscribe<TinyAttDefReportMessage>(m => { Reports.InsertRange(0, m.Reports.Where(x => Reports.All(y => y.Id != x.Id)).ToList()); RefreshOpenView(); });
    }

    /// <summary>
    /// Pushes that arrive while the Messages view is hidden only update the lists; they are drawn
    /// the next time Refresh runs.
    /// </summary>
    private void RefreshOpenView()
    {
        if (ViewManager.Instance.IsActiveView(ViewType.Messages))
            Refresh();
    }

    #endregion

    #region Pooling

    /// <summary>
    /// Invites take pool rows 0 to count - 1, and inbox messages fill the following rows. Example:
    /// 3 invites and 5 non-report messages fill rows 0-2 with invites and rows 3-7 with messages,
    /// and rows 8-29 are hidden.
    /// </summary>
    private void SetupInboxMessages()
    {
        RemoveSentInvitesFromList();
        CreateInviteMessages();

        // CreateInviteMessages stops at MessageLimit, so with 30 or more invites the loop below
        // does not run.
        var usedMessages = InviteRequests.Count;

        var inboxCursor = 0;

        for (int i = usedMessages; i < MessageLimit; i++)
        {
            var inboxMessage = GetNextInboxMessage(ref inboxCursor);

            if (inboxMessage != null)
            {
                CreateInboxMessage(inboxMessage, usedMessages);
                usedMessages++;
            }
            else
            {
                // Once GetNextInboxMessage returns null it keeps returning null, so every
                // remaining row is hidden.
                if (_poolItems[i].activeInHierarchy)
                    _poolItems[i].SetActive(false);
            }
        }
        UpdateMessageAlerts(); //Force update of the button alert
    }

    /// <summary>
    /// Drops Invitation-type requests whose alliance is the user's own alliance. It does nothing
    /// when the user has no alliance.
    /// </summary>
    private void RemoveSentInvitesFromList()
    {
        if (UserObject.MyUser.HasAlliance)
        {
            for (int i = 0; i < InviteRequests.Count; i++)
            {
                var req = InviteRequests[i];
                if (req.Type == AllianceRequestType.Invitation && req.AllianceId == UserObject.MyUser.Alliance.Id)
                {
                    InviteRequests.RemoveAt(i);
                    // Stepping back after RemoveAt keeps the element that moved into slot i from
                    // being skipped.
                    i--;
                }
            }
        }
    }

    /// <summary>
    /// Scans forward from the cursor for the next message that is not a Report, moves the cursor
    /// just past it and returns it. Example: with types [Report, Direct, Report, Alliance] and
    /// cursor 0, the first call returns index 1 and sets the cursor to 2. The next call returns
    /// index 3 and sets the cursor to 4, and after that the method returns null.
    /// </summary>
    private SharedMessage GetNextInboxMessage(ref int inboxMessageIndex)
    {
        if (inboxMessageIndex >= Inbox.Count)
            return null;

        for (int i = inboxMessageIndex; i < Inbox.Count; i++)
        {
            if (Inbox[i].Type != MessageType.Report)
            {
                inboxMessageIndex = i + 1;
                return Inbox[i];
            }
        }

        // Putting the cursor at the end makes every later call return null straight away.
        inboxMessageIndex = Inbox.Count;
        return null;
    }

    #endregion

    #region Server Handling

    public void GetMessages()
    {
        // The success handler publishes the messages instead of writing Inbox itself, so the
        // subscription in Start does the merge and the redraw.
        ClientRequestQueue.AddItem(new GetMessagesRequest(), GetMessagesSuccess, null, null);
    }

    void GetMessagesSuccess(Response response)
    {
        // Sorted newest first, so inserting the new messages at index 0 keeps them in that order
        // at the front of Inbox.
        List<SharedMessage> messages =
            response.DataJToken.ToObject<List<SharedMessage>>().OrderByDescending(item => item.SentTime).ToList();
        MessageHub.Instance.Publish(new TinyInboxMessage(null) { Messages = messages });
    }

    public void GetReports()
    {
        ClientRequestQueue.AddItem(new GetReportsRequest(), GetReportsSuccess, null, null);
    }

    public void GetReportsSuccess(Response response)
    {
        List<SharedAttackReport> reports = response.DataJToken.ToObject<List<SharedAttackReport>>()
            .OrderByDescending(item => item.AttackArrivalTime).ToList();

        MessageHub.Instance.Publish(new TinyAttDefReportMessage(null) { Reports = reports });
    }

    public void GetInvites()
    {
        ClientRequestQueue.AddItem(new GetUserRequestsInvitesRequest(UserObject.MyUser.Id), GetInviteRequestsSuccess, null, null);
    }

    private void GetInviteRequestsSuccess(Response response)
    {
        // Unlike the other handlers, this one turns the token back into text and deserializes it
        // with JsonConvert.
        var result = JsonConvert.DeserializeObject<List<ClientAllianceRequest>>(response.DataJToken.ToString());

        MessageHub.Instance.Publish(new TinyInviteRequestMessage(null) {Messages = result});
    }

    #endregion

    /// <summary>
    /// Inbox holds every message type, including the Report messages that link to entries in
    /// Reports through their Content.
    /// </summary>
    public List<SharedMessage> Inbox = new List<SharedMessage>();
    public List<ClientAllianceRequest> InviteRequests = new List<ClientAllianceRequest>();
    public List<SharedAttackReport> Reports = new List<SharedAttackReport>();

    /// <summary>
    /// Resets an item in the pool so its not the old one
    /// </summary>
    /// <param name="poolIndex"></param>
    private void ResetPoolItem(int poolIndex)
    {
        // Shows the background and time, then hides the template and each optional part, so every
        // caller switches on only what its row needs.
        var item = _poolItems[poolIndex].transform;

        item.FindChild("bg").gameObject.SetActive(true);
        item.FindChild("time").gameObject.SetActive(true);

        var template = item.FindChild("inboxTemplate");
        template.gameObject.SetActive(false);
        template.FindChild("new").gameObject.SetActive(false);
        template.FindChild("old").gameObject.SetActive(false);
        template.FindChild("accept").gameObject.SetActive(false);
        template.FindChild("refuse").gameObject.SetActive(false);
        template.FindChild("allianceIcon").gameObject.SetActive(false);
    }

    /// <summary>
    /// After the reset, a read message leaves both the "new" and "old" markers hidden; only unread
    /// messages switch "new" on.
    /// </summary>
    public void CreateInboxMessage(SharedMessage message, int poolIndex)
    {
        ResetPoolItem(poolIndex);
        var go = _poolItems[poolIndex];

        var template = go.transform.Find("inboxTemplate");

        template.Find("allianceIcon").gameObject.SetActive(false);// hide allianceIcon - not used in inbox messages.

        // Set title
        if (message.Type == MessageType.Alliance)
            template.Find("subject").gameObject.GetComponent<TMPro.TextMeshPro>().text = LanguageManager.getText(314);
        else
            template.Find("subject").gameObject.GetComponent<TMPro.TextMeshPro>().text = LanguageManager.getText(316);

        // Set content
        template.Find("message").gameObject.GetComponent<TMPro.TextMeshPro>().text = message.Content;

        // Set arrival time
        var timeSinceSent = (int)(Server.TimeStamp - message.SentTime);
        // The time label belongs to the pooled row itself, not to the template.
        go.transform.FindChild("time").gameObject.GetComponent<TMPro.TextMeshPro>().text = FormatTime.GetTwoMostSignificant(timeSinceSent, "Now");

        if (!message.IsRead)
        {
            template.Find("new").gameObject.SetActive(true);
            template.Find("old").gameObject.SetActive(false);
        }

        template.gameObject.SetActive(true);
        go.SetActive(true);
    }

    private void CreateInviteMessages()
    {
        var counter = Mathf.Min(InviteRequests.Count, MessageLimit);

        // get items and show / fill them out.
        for (var i = 0; i < counter; i++)
        {
            ResetPoolItem(i);
            var req = InviteRequests[i];

            var item = _poolItems[i].transform;

            var template = item.Find("inboxTemplate");
            var accept = template.Find("accept");
            var refuse = template.Find("refuse");
            var subject = template.Find("subject");
            var message = template.Find("message");
            var allianceIcon = template.Find("allianceIcon");

            var time = item.Find("time");

            // Both buttons carry the pair (alliance id, request id), with the alliance id as the
            // key.
            KeyValuePair<int, int> valPair = new KeyValuePair<int, int>(req.AllianceId, req.Id);
            accept.GetOrAddComponent<DataContainer>().SetValue(valPair);
            refuse.GetOrAddComponent<DataContainer>().SetValue(valPair);

            // Invitations are worded with the alliance's name; any other request type is worded
            // with the sender's name.
            if (req.Type == AllianceRequestType.Invitation)
            {
                subject.GetComponent<TMPro.TextMeshPro>().text = LanguageManager.getText(241);
                message.GetComponent<TMPro.TextMeshPro>().text = string.Format(LanguageManager.getText(240), req.AllianceName);
            }
            else
            {
                subject.GetComponent<TMPro.TextMeshPro>().text = LanguageManager.getText(239);
                message.GetComponent<TMPro.TextMeshPro>().text = string.Format(LanguageManager.getText(238), req.FromUserName);
            }
            // hide time
            time.GetComponent<TMPro.TextMeshPro>().text = string.Empty;

            allianceIcon.gameObject.SetActive(true);//show allianceIcon
            accept.gameObject.SetActive(true);//show accept button
            refuse.gameObject.SetActive(true); //show refuse button
            template.gameObject.SetActive(true); //show invite alliance message
            item.gameObject.SetActive(true);//show item
        }
    }

    public void UpdateMessageAlerts()
    {
    }

    public void ReadMessage(int messageId)
    {
        // The message id travels as the queue item's passed object, so MarkMessageAsReadSuccess
        // can read it back. That handler also cancels the pending indicator started here.
        PendingAction.Instance.CommunicatingWithServer(PendingAction.ActionType.General, 1f);
        ClientRequestQueue.AddItem(new MarkMessageAsReadRequest(messageId), MarkMessageAsReadSuccess, null, messageId);
    }

    void MarkMessageAsReadSuccess(Response response)
    {
        PendingAction.Instance.CancelCommunication();

        var messsageId = (int)response.QueueItem.PassedOnObject;

        for (int i = 0; i < Inbox.Count; i++)
        {
            var message = Inbox[i];
            // Stops at the first match; the id check in Start keeps ids unique within Inbox.
            if (message.Id == messsageId)
            {
                message.IsRead = true;
                break;
            }
        }

        // Redraws the current tab so the row's new marker and the reports' new flags pick up the
        // read state.
        Refresh();
    }

    public static Messages Instance;

    /// <summary>
    /// Draws the current tab in the messages view: the inbox's messages (and the pooled rows), or the
    /// reports of the attack or the defence log, each flagged new while its report message is unread.
    /// </summary>
    public void Refresh()
    {
        SetupMessages();

        var view = ViewManager.Instance.Messages;
        if (_selectedTab == MessagesViewSelectedTab.Inbox)
        {
            view.ShowInbox(Inbox.Where(m => m.Type != MessageType.Report).Select(m => new InboxListItem(m)).ToList());
            return;
        }

        // The attack log holds the user's own attacks, the defence log the attacks on the user, as
        // AttackSummary.Close returns to them.
        var attackLog = _selectedTab == MessagesViewSelectedTab.Attack;
        // Compares "the source base is mine" against the chosen tab. The Attack tab keeps the
        // reports where that is true, and the Defence tab keeps the rest.
        view.ShowReports(Reports.Where(r => (r.AttackContext.SourceBase.UserId == UserObject.MyUser.Id) == attackLog)
            .Select(r => new AttackDefenceReportListItem(r, IsReportRead(r))).ToList());
    }

    /// <summary>
    /// A report counts as read when no inbox message links to it, or when its linked message is
    /// read.
    /// </summary>
    private bool IsReportRead(SharedAttackReport report)
    {
        var message = Inbox.FirstOrDefault(m => m.Id == GetMsgIdForReport(report.Id));
        return message == null || message.IsRead;
    }

    public void OpenInboxTab()
    {
        _selectedTab = MessagesViewSelectedTab.Inbox;
        Refresh();
    }

    public void OpenAttackLogTab()
    {
        _selectedTab = MessagesViewSelectedTab.Attack;
        Refresh();
    }

    public void OpenDefenceLogTab()
    {
        _selectedTab = MessagesViewSelectedTab.Defence;
        Refresh();
    }

    public bool UserAlreadyHasInvite(int userId)
    {
        return InviteRequests.Any(p => p.ToUserId == userId);
    }

    /// <summary>
    /// Removes only the first request with this id, then redraws the pooled rows without calling
    /// the view's ShowInbox.
    /// </summary>
    public void DeleteRequestInvite(int requestId)
    {
        for (int i = 0; i < InviteRequests.Count; i++)
        {
            if (InviteRequests[i].Id == requestId)
            {
                InviteRequests.Remove(InviteRequests[i]);
                break;
            }
        }

        SetupMessages();
    }

    /// <summary>
    /// Removes every request for the alliance but does not redraw.
    /// </summary>
    public void RemoveInviteRequestsForAlliance(int allianceId)
    {
        InviteRequests.RemoveAll((x) => { return x.AllianceId == allianceId; });
    }

    public void OpenMessages()
    {
        ViewManager.Instance.SwitchView(ViewType.Messages, null);
    }

    public void OpenAttackReportScreen(SharedAttackReport report)
    {
        // Switching to ViewType.None closes the current view before the attack summary opens.
        ViewManager.Instance.SwitchView(ViewType.None, null);

        var summary = AttackSummary.Instance;
        summary.open(report);
        summary.SetVisibility(true);
    }

    /// <summary>
    /// Reports are linked to inbox messages by the message Content holding the report id as text.
    /// Example: report 42 matches the message whose Content is "42". The method returns -1 when no
    /// message matches.
    /// </summary>
    public int GetMsgIdForReport(int reportId)
    {
        var message = Inbox.FirstOrDefault(x => x.Content == reportId.ToString());
        if (message != null)
            return message.Id;

        return -1;
    }
}
