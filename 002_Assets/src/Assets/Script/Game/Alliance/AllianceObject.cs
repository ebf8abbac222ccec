/*
 * Drives the alliance interface of the game client as a singleton Unity component. Start looks up
 * every UI element by fixed hierarchy paths under Init.Instance.UiObjectsRoot. Button callbacks
 * then queue server requests on ClientRequestQueue, and the matching success or failure handlers
 * update the UI, UserObject.MyUser and Messages.Instance. The profile window draws from
 * _currentAlliance, which is set from server replies, while the create, edit, leave, kick and
 * membership paths act on UserObject.MyUser.Alliance. A sliding side panel switches between chat,
 * members and news tabs, subscribing to the current world's chat channel when it opens and
 * unsubscribing when it closes.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Script.Utility;
using WelveRix.Network;
using Jalberel.Shared;
using Jalberel.Shared.Enums;
using ApiRequests = Jalberel.Shared.ApiRequests;
using Jalberel.Shared.Models.Dto;
using TMPro;
using UnityEngine;

namespace Assets.Script.Game.Alliance
{
    public class AllianceObject : MonoBehaviour
    {
        /// <summary>
        /// Set by Awake to the first instance created and stays null before that; later instances
        /// do not replace it.
        /// </summary>
        public static AllianceObject Instance;

        /// <summary>
        /// Written by RequestAllianceProfile before the request is queued, so it holds the
        /// requested id even if no reply comes back.
        /// </summary>
        public static int LastAllianceId;

        /// <summary>
        /// Holds at most two entries, because GetRecommendedAlliancesSuccess keeps only the first
        /// two alliances of each reply and replaces the whole list every time.
        /// </summary>
        public static List<ClientAlliance> Recommended;
        /// <summary>
        /// Read by OpenNews and InitializeNews. This class only recreates the list in Awake and
        /// never adds to it.
        /// </summary>
        public static List<FeedMessage> MessageFeed;

        /// <summary>
        /// Alliance shown in the profile window and checked by requestJoin. It starts as an empty
        /// object, so OpenProfile has something to read before any reply arrives, and it changes
        /// only through SetCurrentAlliance.
        /// </summary>
        private ClientAlliance _currentAlliance = new ClientAlliance();

        #region Variables

        #region Game Object

        #region profile panel
        /// <summary>
        /// Template row for the profile member list. DrawMembers clones it, and ClearMembers skips
        /// it while destroying the clones under the same parent.
        /// </summary>
        private Transform _profileMemberObj;
        private GameObject _joinButton;
        private GameObject _editButton;
        private GameObject _messageButton;
        private GameObject _leaveButton;

        /// <summary>
        /// Parent of the profile member rows. It is shown and hidden together with the profile
        /// window.
        /// </summary>
        private Visibility _memberListDraggable;
        private Visibility _allianceProfileVisibility;
        private TextMeshPro _name;
        private TextMeshPro _desc;
        private TextMeshPro _memberCount;
        private TextMeshPro _type;
        private TextMeshPro _minlevel;
        private TextMeshPro _power;
        #endregion

        #region editor panel
        /// <summary>
        /// Alliance type choices. createedit checks ByRequest first, then InviteOnly, and falls
        /// back to Open when neither is on.
        /// </summary>
        private UIToggle _openToggle;
        private UIToggle _byRequestToggle;
        private UIToggle _closedToggle;
        private UIInput _nameInput;
        private UIInput _descriptionInput;
        #endregion

        #region main panel
        /// <summary>
        /// Selection highlight inside the news list, turned off by ResetSelector.
        /// </summary>
        private GameObject _flashObject;
        private GameObject _noAllianceObject;

        private GameObject _membersObject;
        private GameObject _newsObject; //chat and Feed

        /// <summary>
        /// Editor window and its two submit buttons. Only one button is shown at a time, and
        /// createedit tells them apart by the clicked object's name.
        /// </summary>
        private Visibility _allianceEditorVisibility;
        private Visibility _buttonCreate;
        private Visibility _buttonEdit;

        /// <summary>
        /// Template for rows in the members tab. It sits under _membersHolder, and
        /// InitializeMembers destroys only active children, so the template has to stay inactive to
        /// survive a rebuild.
        /// </summary>
        private Transform _memberListObject;
        private Transform _membersHolder;
        private UIInput _searchText;
        private TextMeshPro _noNewsLabel;
        /// <summary>
        /// Stepped slider whose value is a fraction from 0 to 1. Step i of n steps corresponds to
        /// i/(n-1).
        /// </summary>
        private UISlider _minLevelSlider;
        /// <summary>
        /// Input outside the slider; MessageAlliance sends its value to the alliance.
        /// </summary>
        private UIInput _sendMessageText;
        #endregion

        #region chat
        private GameObject _allianceChatObject;
        private Transform _chatObject;
        private UIButton _allianceButton;
        #endregion

        #region recommended
        /// <summary>
        /// _recommendedItem is a child of _recommendedHolder. InitializeRecommended skips it when
        /// clearing and clones it for every row.
        /// </summary>
        private Transform _recommendedHolder;
        private Transform _recommendedItem;
        #endregion

        #region feed
        /// <summary>
        /// Holds the news rows plus the inactive samples named message and donate that
        /// InitializeNews clones.
        /// </summary>
        private Transform _newsHolder;
        #endregion

        private GameObject _globalChatObject;
        private Transform _allianceSliderTransform;
        private GameObject _arrowObject;
        /// <summary>
        /// True while the side slider is open. OpenSlider and CloseSlider keep it in step with the
        /// tween, and ToggleSlider and createedit read it.
        /// </summary>
        public bool IsPanelVisible { get; set; }

        #endregion

        #endregion

        #region Initialize

        /// <summary>
        /// Only the first instance becomes Instance; a second one logs a warning but still runs the
        /// lines below.
        /// </summary>
        private void Awake()
        {
            if (Instance == null) Instance = this;
            else Debugger.Warning("Instance already declared, that's not right. Fix it or suffer the consequences...");
            // Creating the static lists here throws away anything a previous instance left in
            // them.
            Recommended = new List<ClientAlliance>();
            MessageFeed = new List<FeedMessage>();
        }

        private void Start()
        {
            // Every lookup uses a fixed path. If a child is renamed, FindChild returns null and
            // the next member access throws, which stops the rest of Start.
            _allianceSliderTransform = Init.Instance.UiObjectsRoot.FindChild("Alliance/allianceSlider/slider");

            var allianceEditorTransform = Init.Instance.UiObjectsRoot.FindChild("Alliance/allianceEditor");
            var allianceProfileTransform = Init.Instance.UiObjectsRoot.FindChild("Alliance/allianceProfile");
            var allianceRecommendedTransform = Init.Instance.UiObjectsRoot.FindChild("Alliance/allianceRecommended");

            _sendMessageText = Init.Instance.UiObjectsRoot.FindChild("BackgroundMessage/input").GetComponent<UIInput>();

            // These are the tab objects that ResetTabContent deactivates and that the Open methods
            // switch on one at a time.
            _noAllianceObject = _allianceSliderTransform.FindChild("tabs/noAlliance").gameObject;
            _memberListObject = _allianceSliderTransform.FindChild("tabs/members/Draggable/items/allianceMemberItem");
            _membersHolder = _allianceSliderTransform.FindChild("tabs/members/Draggable/items");
            _membersObject = _allianceSliderTransform.FindChild("tabs/members").gameObject;
            _newsObject = _allianceSliderTransform.FindChild("tabs/news").gameObject;
            _noNewsLabel = _allianceSliderTransform.FindChild("tabs/news/noNewsLabel").GetComponent<TextMeshPro>();
            _newsHolder = _allianceSliderTransform.FindChild("tabs/news/Draggable/items");
            _flashObject = _allianceSliderTransform.FindChild("tabs/news/Draggable/selectorFlash").gameObject;
            _chatObject = _allianceSliderTransform.FindChild("tabs/chat");
            _arrowObject = _allianceSliderTransform.FindChild("arrow").gameObject;

            _allianceButton = _chatObject.FindChild("buttons/alliance").GetComponent<UIButton>();
            _allianceChatObject = _chatObject.FindChild("allianceChat").gameObject;
            _globalChatObject = _chatObject.FindChild("globalChat").gameObject;

            // Editor references. InitializeEdit, InitializeCreate and createedit all read or write
            // these controls.
            _allianceEditorVisibility = allianceEditorTransform.GetComponent<Visibility>();
            _minLevelSlider = allianceEditorTransform.FindChild("grid/line3/minLevelSlider").GetComponent<UISlider>();
            _buttonCreate = allianceEditorTransform.FindChild("create").GetComponent<Visibility>();
            _buttonEdit = allianceEditorTransform.FindChild("edit").GetComponent<Visibility>();
            _nameInput = allianceEditorTransform.FindChild("grid/line1/value1").GetComponent<UIInput>();
            _descriptionInput = allianceEditorTransform.FindChild("grid/line4/value2").GetComponent<UIInput>();
            _openToggle = allianceEditorTransform.FindChild("grid/line2/open").GetComponent<UIToggle>();
            _byRequestToggle = allianceEditorTransform.FindChild("grid/line2/byrequest").GetComponent<UIToggle>();
            _closedToggle = allianceEditorTransform.FindChild("grid/line2/closed").GetComponent<UIToggle>();

            // Profile window references. OpenProfile fills them from _currentAlliance.
            _allianceProfileVisibility = allianceProfileTransform.GetComponent<Visibility>();
            _name = allianceProfileTransform.FindChild("info/name").GetComponent<TextMeshPro>();
            _desc = allianceProfileTransform.FindChild("info/desc").GetComponent<TextMeshPro>();
            _memberCount = allianceProfileTransform.FindChild("info/membersLabel").GetComponent<TextMeshPro>();
            _type = allianceProfileTransform.FindChild("info/typeLabel").GetComponent<TextMeshPro>();
            _minlevel = allianceProfileTransform.FindChild("info/minLevelLabel").GetComponent<TextMeshPro>();
            _power = allianceProfileTransform.FindChild("info/powerLabel").GetComponent<TextMeshPro>();
            _memberListDraggable = allianceProfileTransform.FindChild("list/bg/draggablePanel_Alli").GetComponent<Visibility>();
            _joinButton = allianceProfileTransform.FindChild("join").gameObject;
            _editButton = allianceProfileTransform.FindChild("edit").gameObject;
            _messageButton = allianceProfileTransform.FindChild("sendMessage").gameObject;
            _leaveButton = allianceProfileTransform.FindChild("leaveAlliance").gameObject;
            _profileMemberObj = allianceProfileTransform.FindChild("list/bg/draggablePanel_Alli/_sample");

            _recommendedHolder = allianceRecommendedTransform.FindChild("list/bgRecommended/draggablePanel");
            _recommendedItem = allianceRecommendedTransform.FindChild("list/bgRecommended/draggablePanel/recommendedItem");
            // These two HUD panels are hidden by GetAllianceSuccess whenever a profile opens.
            _incomingInformationVisibililty = Init.Instance.UiObjectsRoot.FindChild("IncomingInformation").GetComponent<Visibility>();
            _experiencePointsVisibility = Init.Instance.UiObjectsRoot.FindChild("Level/ExperiencePoints").GetComponent<Visibility>();
        }

        #endregion

        #region Button Callbacks

        /// <summary>
        /// Opens the profile of the player's own alliance, so UserObject.MyUser.Alliance must be
        /// non-null when this is called.
        /// </summary>
        public void RequestOwnAlliance()
        {
            RequestAllianceProfile(UserObject.MyUser.Alliance.Id);
        }

        /// <summary>
        /// The clicked world object must carry a DataContainer holding the alliance id as an int.
        /// </summary>
        public void RequestAllianceProfileFromWorld()
        {
            var data = UICamera.selectedObject.GetComponent<DataContainer>();
            RequestAllianceProfile(data.GetValue<int>());
        }

        /// <summary>
        /// Shows a pending indicator, remembers the id and queues the fetch. GetAllianceSuccess
        /// handles the reply, and no failure callback is passed here.
        /// </summary>
        public void RequestAllianceProfile(int id)
        {
            PendingAction.Instance.CommunicatingWithServer(PendingAction.ActionType.General, 1f);
            LastAllianceId = id;
            ClientRequestQueue.AddItem(new ApiRequests.GetAllianceRequest(id), GetAllianceSuccess);
        }

        /// <summary>
        /// Turns the reply into the shown alliance and then switches the screen to the profile. It
        /// closes the side slider, cancels any building move, hides two HUD panels and shows the
        /// dimming background. SetCurrentAlliance has to run before OpenProfile, because
        /// OpenProfile draws only from _currentAlliance.
        /// </summary>
        private void GetAllianceSuccess(Response response)
        {
            PendingAction.Instance.CancelCommunication();
            var alliance = response.DataJToken.ToObject<ClientAlliance>();

            SetCurrentAlliance(alliance);

            CloseSlider();
            GridPlacer.Instance.CancelMovement();
            _incomingInformationVisibililty.hide();
            _experiencePointsVisibility.hide();
            Init.Instance.BackgroundBig.show();
            OpenProfile();
        }

        /// <summary>
        /// Reads the user id from the clicked row's DataContainer, such as the minimenu set in
        /// DrawMembers or the info element set in InitializeMembers. It then opens that player's
        /// profile and hides the alliance profile window and its member list.
        /// </summary>
        public void RequestPlayerProfile()
        {
            var data = UICamera.selectedObject.GetComponent<DataContainer>();
            var userId = data.GetValue<int>();

            //Close window
            PlayerProfile.Instance.OpenPlayerProfile(userId);
            _allianceProfileVisibility.hide();
            _memberListDraggable.hide();
            PlayerProfile.Instance.Hide();
        }

        /// <summary>
        /// Fills the editor from the player's own alliance and shows only the edit button. The name
        /// input's collider is turned off, so the existing name cannot be clicked into and changed.
        /// </summary>
        public void InitializeEdit()
        {
            Init.Instance.BackgroundBig.show();
            _allianceEditorVisibility.show();
            _buttonCreate.hide();
            _buttonEdit.show();
            _nameInput.value = UserObject.MyUser.Alliance.Name;
            _descriptionInput.value = UserObject.MyUser.Alliance.Text;
            // All three toggles are cleared first, so exactly one ends up on for the three known
            // types; any other type leaves all three off.
            _openToggle.value = false;
            _byRequestToggle.value = false;
            _closedToggle.value = false;
            if (UserObject.MyUser.Alliance.Type == AllianceType.Open)
            {
                _openToggle.value = true;
            }
            else if (UserObject.MyUser.Alliance.Type == AllianceType.ByRequest)
            {
                _byRequestToggle.value = true;
            }
            else if (UserObject.MyUser.Alliance.Type == AllianceType.InviteOnly)
            {
                _closedToggle.value = true;
            }
            _nameInput.GetComponent<BoxCollider>().enabled = false;

            _nameInput.value = UserObject.MyUser.Alliance.Name;
            _nameInput.label.text = UserObject.MyUser.Alliance.Name;

            // The float cast keeps integer division from cutting the fraction to 0. For example,
            // RequiredLevel 10 with a maximum of 50 gives 0.2.
            var requiredLevelFraction = (float)UserObject.MyUser.Alliance.RequiredLevel / GameSettings.MaximumMinimumRequiredAllianceLevel;
            _minLevelSlider.value = requiredLevelFraction;
        }

        /// <summary>
        /// Refuses with an info alert unless the current base has an embassy above level 0.
        /// Otherwise it opens a blank editor showing only the create button.
        /// </summary>
        public void InitializeCreate()
        {
            if (!HasEmbassy())
            {
                AlertsManager.Instance.Add(LanguageManager.getText(216), HudAlertType.Info);
                return;
            }

            Init.Instance.BackgroundBig.show();
            _buttonEdit.hideInstantly();
            _buttonCreate.show();

            _allianceEditorVisibility.show();

            // The collider is turned back on because InitializeEdit turns it off.
            _nameInput.GetComponent<BoxCollider>().enabled = true;
            _nameInput.value = string.Empty;
            _descriptionInput.value = string.Empty;

            // Since both values were just cleared, the labels get localized placeholder text
            // instead.
            _nameInput.label.text = LanguageManager.getText(213);
            _descriptionInput.label.text = LanguageManager.getText(214);
        }


        /// <summary>
        /// Marks the panel closed, plays the slider tweens in reverse and leaves the chat channel.
        /// The channel name is built the same way as in OpenSlider, so the unsubscribe matches the
        /// earlier subscribe.
        /// </summary>
        public void CloseSlider()
        {
            IsPanelVisible = false;
            AnimateAllianceSlider(false);

            NetworkHandler.Instance.Unsubscribe(UserObject.MyUser.Id, "Chat" + Server.Instance.CurrentWorld);
        }

        /// <summary>
        /// Shows the members tab when the player has an alliance and the no-alliance view
        /// otherwise.
        /// </summary>
        public void OpenMembers()
        {
            ResetTabContent();
            if (UserObject.MyUser.HasAlliance)
            {
                _membersObject.gameObject.SetActive(true);
            }
            else
            {
                _noAllianceObject.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Plays the slider's position tween and the arrow's rotation tween forward to open and in
        /// reverse to close, then calls Refresh on this object's UIPanel.
        /// </summary>
        private void AnimateAllianceSlider(bool open)
        {
            if (open)
            {
                _allianceSliderTransform.GetComponent<TweenPosition>().PlayForward();
                _arrowObject.GetComponent<TweenRotation>().PlayForward();
            }
            else
            {
                _allianceSliderTransform.GetComponent<TweenPosition>().PlayReverse();
                _arrowObject.GetComponent<TweenRotation>().PlayReverse();
            }

            GetComponent<UIPanel>().Refresh();
        }


        /// <summary>
        /// Brings the tabs in line with the player's current membership. Both checks run on every
        /// call, so a player who has an alliance only ever goes through the second one.
        /// </summary>
        public void UpdateTheScreen()
        {
            if (!UserObject.MyUser.HasAlliance)
            {
                // Without an alliance, the members or news tab is closed and the alliance chat
                // button loses its collider.
                if (_membersObject.activeSelf || _newsObject.activeSelf)
                {
                    _allianceButton.GetComponent<Collider>().enabled = false;
                    _noAllianceObject.SetActive(false);
                    _membersObject.SetActive(false);
                    _newsObject.SetActive(false);
                }
            }
            // Once the player has an alliance while the no-alliance view is showing, the alliance
            // chat button becomes clickable again and that view is hidden.
            if (_noAllianceObject.activeSelf && UserObject.MyUser.HasAlliance)
            {
                _allianceButton.GetComponent<Collider>().enabled = true;
                _noAllianceObject.SetActive(false);
                
            }
        }
        /// <summary>
        /// The clicked object is named like value3. The prefix is stripped and the number is
        /// divided by numberOfSteps - 1, so on a 6-step slider value3 gives 0.6. Any other text
        /// left in the name makes float.Parse throw.
        /// </summary>
        public void SetMiniLeveler()
        {
            var value = UICamera.selectedObject.name.Replace("value", string.Empty);
            _minLevelSlider.value = float.Parse(value) / (_minLevelSlider.numberOfSteps - 1);
        }

        /// <summary>
        /// Serves both the create and the edit button. It checks the embassy, the required level
        /// and the name length, then fills in the alliance and queues a create request, or an
        /// update request when the clicked object is named edit.
        /// </summary>
        public void createedit()
        {
            // For a player already in an alliance this is the live object, so the assignments
            // below change UserObject.MyUser.Alliance before the server answers.
            var tempAlliance = UserObject.MyUser.Alliance;
            if (!HasEmbassy())
            {
                AlertsManager.Instance.Add(string.Format(LanguageManager.getText(2843)), HudAlertType.Info);
                return;
            }
            // Converts the slider fraction back to a step index, e.g. 0.6 on a 6-step slider gives
            // 3. It stays a float, so the lookup name becomes "value3" only when the product is a
            // whole number.
            var rate = (_minLevelSlider.value * (_minLevelSlider.numberOfSteps - 1));
            // The label next to the chosen step holds the actual level, and rate is reused to hold
            // that parsed level.
            var tempText = _minLevelSlider.transform.parent.FindChild("value" + rate).GetComponent<TextMeshPro>().text;
            rate = int.Parse(tempText);
            // The creator cannot require a higher level than their own; a level 8 player choosing
            // 10 gets an alert and nothing is sent.
            if (rate > UserObject.MyUser.Level())
            {
                AlertsManager.Instance.Add(string.Format(LanguageManager.getText(232), UserObject.MyUser.Level()), HudAlertType.Info);
                return;
            }
            // Both bounds are inclusive, so names exactly at the minimum or maximum length pass.
            if (_nameInput.value.Length < GameSettings.MinAllianceNameLength || _nameInput.value.Length > GameSettings.MaxAllianceNameLength)
            {
                AlertsManager.Instance.Add(LanguageManager.getText(212), HudAlertType.Info);
                return;
            }
            var aType = AllianceType.Open;
            if (_byRequestToggle.value)
            {
                aType = AllianceType.ByRequest;
            }
            else if (_closedToggle.value)
            {
                aType = AllianceType.InviteOnly;
            }
            // With no alliance, a new object is built with the player as its only member and
            // leader and with the default member cap. Otherwise the existing object is edited in
            // place.
            if (!UserObject.MyUser.HasAlliance)
            {
                tempAlliance = new ClientAlliance
                {
                    Members = new List<ClientUser>() { UserObject.MyUser },
                    Leader = UserObject.MyUser.Id,
                    MaxMembers = GameSettings.AllianceDefaultMaxMembers
                };
            }
            tempAlliance.Name = _nameInput.value;
            tempAlliance.Text = _descriptionInput.value;
            tempAlliance.RequiredLevel = (int)rate;
            tempAlliance.Type = aType;
            // The create or update choice depends on the clicked button's name, so the edit button
            // must be named exactly edit.
            if (UICamera.selectedObject.name != "edit")
            {
                // On create, the player gets the new alliance locally right away and the slider
                // closes if it is open. The same object is passed along with the queue item.
                UserObject.MyUser.Alliance = tempAlliance;
                if (IsPanelVisible)
                {
                    CloseSlider();
                }


                ClientRequestQueue.AddItem(new ApiRequests.CreateAllianceRequest(tempAlliance), CreateAllianceSuccess, null, tempAlliance);

            }
            else
            {
                ClientRequestQueue.AddItem(new ApiRequests.UpdateAllianceInfoRequest(tempAlliance), UpdateAllianceInfoSuccess, null, tempAlliance);
            }
            // Runs right after queueing and before any reply, so the HUD shows the local changes
            // at once.
            UserObject.Instance.UpdateAllianceInfo();
        }

        /// <summary>
        /// Sends an analytics completion event, hands the reply to ResponseParser.CreateAlliance
        /// and refreshes the world's strategy icons.
        /// </summary>
        private void CreateAllianceSuccess(Response response)
        {
            AnalyticsManager.SendProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Complete, "Alliance", "CreateAlliance");
            ResponseParser.CreateAlliance(response);
            World.Instance.UpdateStrategyIconInfo();

        }

        /// <summary>
        /// Nothing is done on success, because createedit already changed the local alliance.
        /// </summary>
        private void UpdateAllianceInfoSuccess(Response response)
        {
        }

        public void CreateMessage(string error)
        {
            return;
        }
        /// <summary>
        /// Sends the typed text to the alliance and resets the input to localized text straight
        /// away, without waiting for the reply.
        /// </summary>
        public void MessageAlliance()
        {
            ClientRequestQueue.AddItem(new ApiRequests.SendAllianceMessageRequest(UserObject.MyUser.Alliance.Id, _sendMessageText.value), SendAllianceMessageSuccess);
            _sendMessageText.value = LanguageManager.getText(363);
        }

        private void SendAllianceMessageSuccess(Response response)
        {
        }

        /// <summary>
        /// Asks the server to remove the player from their alliance. Local state changes only in
        /// LeaveAllianceSuccess.
        /// </summary>
        public void leave()
        {
            ClientRequestQueue.AddItem(new ApiRequests.LeaveAllianceRequest(UserObject.MyUser.Alliance.Id, UserObject.MyUser.Id), LeaveAllianceSuccess);
        }

        /// <summary>
        /// The alert uses _currentAlliance's name, which is the player's own alliance because
        /// OpenProfile shows the leave button only there. Then the alliance is cleared, the
        /// no-alliance id is set, the HUD is refreshed and the windows close.
        /// </summary>
        private void LeaveAllianceSuccess(Response response)
        {
            AlertsManager.Instance.Add(string.Format(LanguageManager.getText(2807), _currentAlliance.Name), HudAlertType.Success);
            UserObject.MyUser.Alliance = null;
            UserObject.MyUser.AllianceId = GameSettings.NoAllianceId;
            UserObject.Instance.UpdateAllianceInfo();
            CloseAllianceWindow();
        }

        /// <summary>
        /// Hides the editor, both editor buttons, the profile window with its member list, and the
        /// dimming background.
        /// </summary>
        public void CloseAllianceWindow()
        {
            _allianceEditorVisibility.hide();
            _buttonCreate.hide();
            _buttonEdit.hide();
            _allianceProfileVisibility.hide();
            _memberListDraggable.hide();
            Init.Instance.BackgroundBig.hide();
        }
        /// <summary>
        /// The id comes from the kickMember DataContainer set in DrawMembers. The kick is queued,
        /// then without waiting for the reply the entry with that id is removed from the player's
        /// alliance list, the HUD is refreshed and the profile is redrawn.
        /// </summary>
        public void KickMember()
        {
            var data = UICamera.selectedObject.GetComponent<DataContainer>();
            var id = data.GetValue<int>();

            ClientRequestQueue.AddItem(new ApiRequests.KickAllianceMemberRequest(UserObject.MyUser.Alliance.Id, id), KickAllianceMemberSuccess);
            for (int i = 0; i < UserObject.MyUser.Alliance.Members.Count; i++)
            {
                if (UserObject.MyUser.Alliance.Members[i].Id == id)
                {
                    UserObject.MyUser.Alliance.Members.RemoveAt(i);
                }
            }
            UserObject.Instance.UpdateAllianceInfo();
            OpenProfile();
        }

        private void KickAllianceMemberSuccess(Response response)
        {
        }

        /// <summary>
        /// Checks capacity and level on the client first. Open alliances get a direct join; any
        /// other type gets a join request. OpenProfile never shows the join button for invite-only
        /// alliances, so from that button the second branch serves ByRequest.
        /// </summary>
        public void requestJoin()
        {
            if (_currentAlliance.IsFull())
            {
                AlertsManager.Instance.Add(LanguageManager.getText(2808), HudAlertType.Failure);
                return;
            }

            if (_currentAlliance.RequiredLevel > UserObject.MyUser.Level())
            {
                AlertsManager.Instance.Add(LanguageManager.getText(427), HudAlertType.Info);
                return;
            }
            if (_currentAlliance.Type == AllianceType.Open)
            {
                ClientRequestQueue.AddItem(new ApiRequests.JoinAllianceRequest(_currentAlliance.Id, UserObject.MyUser.Id), JoinAllianceSuccess, JoinAllianceFailure);
            }
            else
            {
                ClientRequestQueue.AddItem(new ApiRequests.JoinOrInviteAllianceRequest(_currentAlliance.Id, string.Empty, UserObject.MyUser.Id), RequestToJoinAllianceSuccess, RequestToJoinAllianceFailure);
            }
        }

        /// <summary>
        /// The profile's alliance object becomes the player's own without being fetched again.
        /// </summary>
        private void JoinAllianceSuccess(Response response)
        {
            AnalyticsManager.SendProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Complete, "Alliance", "JoinAlliance");
            AlertsManager.Instance.Add(string.Format(LanguageManager.getText(2809), _currentAlliance.Name), HudAlertType.Success);
            UserObject.MyUser.Alliance = _currentAlliance;
            UserObject.MyUser.AllianceId = _currentAlliance.Id;
            UserObject.Instance.UpdateAllianceInfo();
        }

        /// <summary>
        /// The invite passed on by accept_invite comes back here. The alliance is fetched again by
        /// its id, the invite is removed from Messages and the alert counts are recalculated.
        /// </summary>
        private void JoinAllianceByInviteSuccess(Response response)
        {
            AnalyticsManager.SendProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Complete, "Alliance", "JoinAllianceByInvite");
            AlertsManager.Instance.Add(string.Format(LanguageManager.getText(2809), _currentAlliance.Name), HudAlertType.Success);
            var request = (ClientAllianceRequest)response.QueueItem.PassedOnObject;
            ClientRequestQueue.AddItem(new ApiRequests.GetAllianceRequest(request.AllianceId), GetAllianceAfterInviteSuccess);
            Messages.Instance.DeleteRequestInvite(request.Id);
            Messages.Instance.UpdateMessageAlerts();
        }

        /// <summary>
        /// The fetched object becomes both the player's alliance and the shown alliance. AllianceId
        /// is then read from _currentAlliance, so all three agree.
        /// </summary>
        private void GetAllianceAfterInviteSuccess(Response response)
        {
            UserObject.MyUser.Alliance = response.DataJToken.ToObject<ClientAlliance>();
            SetCurrentAlliance( UserObject.MyUser.Alliance);
            UserObject.MyUser.AllianceId = _currentAlliance.Id;
            UserObject.Instance.UpdateAllianceInfo();
        }

        /// <summary>
        /// Direct joins and join requests use the same failure text.
        /// </summary>
        private void JoinAllianceFailure(Response response)
        {
            AlertsManager.Instance.Add(LanguageManager.getText(2810), HudAlertType.Failure, HudAlertDuration.Long);
        }

        private void RequestToJoinAllianceSuccess(Response response)
        {
            AlertsManager.Instance.Add(string.Format(LanguageManager.getText(290), _currentAlliance.Name), HudAlertType.Success);
        }

        private void RequestToJoinAllianceFailure(Response response)
        {
            AlertsManager.Instance.Add(LanguageManager.getText(2810), HudAlertType.Failure, HudAlertDuration.Long);
        }

        /// <summary>
        /// The clicked element's DataContainer holds the request id. First throws
        /// InvalidOperationException when no invite request has that id.
        /// </summary>
        public void LeaderAcceptInviteRequest()
        {
            var data = UICamera.selectedObject.GetComponent<DataContainer>();
            var reqid = data.GetValue<int>();
            // The request names the alliance and the joining user; its id rides along for the
            // success handler.
            var request = Messages.Instance.InviteRequests.First(x => x.Id == reqid);
            ClientRequestQueue.AddItem(new ApiRequests.AcceptNewAllianceMemberRequest(request.AllianceId, request.FromUserId), LeaderAcceptInviteRequestSuccess, null, reqid);
        }

        /// <summary>
        /// The passed-on object is the boxed int id from LeaderAcceptInviteRequest or
        /// accept_invite; any other type would make the cast throw.
        /// </summary>
        private void LeaderAcceptInviteRequestSuccess(Response response)
        {
            AlertsManager.Instance.Add(LanguageManager.getText(2811), HudAlertType.Success);
            var reqId = (int)response.QueueItem.PassedOnObject;
            Messages.Instance.DeleteRequestInvite(reqId);
            Messages.Instance.UpdateMessageAlerts();
        }

        /// <summary>
        /// The clicked element holds a pair whose Value is the invite id and whose Key is the
        /// sender, the same layout reject_invite reads. If no stored invite matches, the method
        /// returns without feedback.
        /// </summary>
        public void accept_invite()
        {
            var data = UICamera.selectedObject.GetComponent<DataContainer>();
            var invitePair = data.GetValue<KeyValuePair<int, int>>();
            var inviteId = invitePair.Value;

            ClientAllianceRequest currentInvite = null;
            var inviteRequests = Messages.Instance.InviteRequests;
            for (int i = 0, c = inviteRequests.Count; i < c; i++)
            {
                ClientAllianceRequest invite = inviteRequests[i];
                if (invite.Id == inviteId)
                {
                    currentInvite = invite;
                    break;
                }
            }
            if (currentInvite == null) return;

            //If invite to your alliance
            if (currentInvite.Type == AllianceRequestType.JoinRequest)
            {
                // A JoinRequest means another player asked into the player's alliance, so the
                // player needs an alliance that still has room.
                if (!UserObject.MyUser.HasAlliance)
                {
                    AlertsManager.Instance.Add(LanguageManager.getText(2812), HudAlertType.Failure);
                    return;
                }

                if (UserObject.MyUser.Alliance.IsFull())
                {
                    AlertsManager.Instance.Add(LanguageManager.getText(2813), HudAlertType.Failure);
                    return;
                }
                ClientRequestQueue.AddItem(new ApiRequests.AcceptNewAllianceMemberRequest(currentInvite.AllianceId, currentInvite.FromUserId), LeaderAcceptInviteRequestSuccess, null, currentInvite.Id);
            }
            else
            {
                //Invitation has been sent to join another alliance
                if (UserObject.MyUser.HasAlliance)
                {
                    // Accepting an invitation to another alliance requires the player to have
                    // none.
                    AlertsManager.Instance.Add(LanguageManager.getText(2814), HudAlertType.Info);
                    return;
                }
                // The invited player, the one joining, is passed as the second argument.
                ClientRequestQueue.AddItem(new ApiRequests.JoinAllianceRequest(currentInvite.AllianceId, UserObject.MyUser.Id), JoinAllianceByInviteSuccess, AcceptInviteFailure, currentInvite);
            }
        }


        /// <summary>
        /// Failure alert for accepting an invitation; the local invite list is left as it is.
        /// </summary>
        private void AcceptInviteFailure(Response response)
        {
            AlertsManager.Instance.Add(LanguageManager.getText(2815), HudAlertType.Failure, HudAlertDuration.Long);
        }

        /// <summary>
        /// Sends the rejection with sender and invite id. The invite is removed locally right after
        /// queueing rather than on success, so it leaves the list whatever the reply.
        /// </summary>
        public void reject_invite()
        {
            var data = UICamera.selectedObject.GetComponent<DataContainer>();
            var invitePair = data.GetValue<KeyValuePair<int, int>>();
            var fromId = invitePair.Key;
            var reqId = invitePair.Value;

            ClientRequestQueue.AddItem(new ApiRequests.RejectNewAllianceMemberRequest(fromId, reqId) , RejectAllianceInviteRequestSuccess);
            Messages.Instance.DeleteRequestInvite(reqId);
        }

        private void RejectAllianceInviteRequestSuccess(Response response)
        {
        }

        /// <summary>
        /// Invites the player last opened in PlayerProfile to the player's own alliance. On
        /// success, Messages reloads its invites.
        /// </summary>
        public void invite()
        {
            ClientRequestQueue.AddItem(new ApiRequests.JoinOrInviteAllianceRequest(UserObject.MyUser.Alliance.Id, string.Empty, PlayerProfile.LastUserId), CreateAllianceInviteSuccess);
        }

        private void CreateAllianceInviteSuccess(Response response)
        {
            Messages.Instance.GetInvites();
        }

        /// <summary>
        /// Flips the slider according to IsPanelVisible.
        /// </summary>
        public void ToggleSlider()
        {
            if (IsPanelVisible)
            {
                CloseSlider();
            }
            else
            {
                OpenSlider();
            }
        }

        /// <summary>
        /// Members start on the chat tab, while players without an alliance see the no-alliance
        /// members view. It then subscribes to the current world's chat channel, which CloseSlider
        /// releases.
        /// </summary>
        public void OpenSlider()
        {
            IsPanelVisible = true;
            AnimateAllianceSlider(true);

            if (UserObject.MyUser.HasAlliance)
            {
                OpenChat();
            }
            else
            {
                OpenMembers();
            }
            NetworkHandler.Instance.Subscribe(UserObject.MyUser.Id, "Chat" + Server.Instance.CurrentWorld);

        }

        /// <summary>
        /// Switches off every tab and both chat sub-views, so each Open method can then switch on
        /// just the one it needs.
        /// </summary>
        private void ResetTabContent()
        {
            _noAllianceObject.SetActive(false);
            _membersObject.SetActive(false);
            _newsObject.SetActive(false);
            _chatObject.gameObject.SetActive(false);
            _allianceChatObject.SetActive(false);
            _globalChatObject.SetActive(false);
        }

        /// <summary>
        /// Activates the chat tab and picks the alliance or the global chat view based on
        /// membership.
        /// </summary>
        public void OpenChat()
        {
            ResetTabContent();
            _chatObject.gameObject.SetActive(true);
            if (UserObject.MyUser.HasAlliance)
            {
                _allianceChatObject.SetActive(true);
                Chat.Instance.SetChat_Alliance();
            }
            else
            {
                _globalChatObject.SetActive(true);
                Chat.Instance.SetChat_Global();
            }
        }

        /// <summary>
        /// The no-news label shows only when both the feed and the pending invite requests are
        /// empty.
        /// </summary>
        public void OpenNews()
        {
            ResetTabContent();
            if (UserObject.MyUser.HasAlliance)
            {
                _newsObject.SetActive(true);
                if (MessageFeed.Count == 0 && Messages.Instance.InviteRequests.Count == 0)
                {
                    _noNewsLabel.enabled = true;
                }
                else
                {
                    _noNewsLabel.enabled = false;
                }
            }
            else
            {
                _noAllianceObject.SetActive(true);
            }
        }

        /// <summary>
        /// Rebuilds the profile window from _currentAlliance. It clears the old rows, hides the
        /// four action buttons and rebuilds the slider's member list. It then fills the labels,
        /// moves the leader first, draws up to five rows and turns buttons back on by role.
        /// </summary>
        public void OpenProfile()
        {
            ClearMembers();
            ResetProfile();
            InitializeMembers();

            _name.text = _currentAlliance.Name;
            _desc.text = _currentAlliance.Text;
            if (string.IsNullOrEmpty(_desc.text))
            {
                _desc.text = LanguageManager.getText(379);
            }

            // For example, 7 members with a cap of 20 gives 7/20, which is placed into the
            // localized format.
            var members = string.Concat(_currentAlliance.Members.Count, "/", _currentAlliance.MaxMembers);
            _memberCount.text = string.Format(LanguageManager.getText(228), members);
            _minlevel.text = string.Format(LanguageManager.getText(376), _currentAlliance.RequiredLevel);
            var tempPower = string.Format("{0:n0}", _currentAlliance.Power); // Shows something like: 1,000,000
            _power.text = string.Format(LanguageManager.getText(372), tempPower);

            // A type outside these three cases leaves the previous type text in place.
            switch (_currentAlliance.Type)
            {
                case AllianceType.Open:
                    _type.text = string.Format(LanguageManager.getText(378), LanguageManager.getText(199));
                    break;
                case AllianceType.ByRequest:
                    _type.text = string.Format(LanguageManager.getText(378), LanguageManager.getText(201));
                    break;
                case AllianceType.InviteOnly:
                    _type.text = string.Format(LanguageManager.getText(378), LanguageManager.getText(200));
                    break;
            }
            // InitializeMembers has already done the same swap, so running it again leaves the
            // leader at index 0.
            PlaceLeaderAtTheTopOfList();
            DrawMembers();

            // Only the leader of the shown alliance gets the edit button.
            if (IsLeader())
            {
                _editButton.SetActive(true);
                _messageButton.SetActive(false);
            }

            // The join button appears only for a player without an alliance who is viewing an
            // alliance that is not invite-only; its label differs between a request and a direct
            // join.
            if (_currentAlliance.Type != AllianceType.InviteOnly && !UserObject.MyUser.HasAlliance)
            {
                var childTransform = _joinButton.transform.FindChild("label");
                if (_currentAlliance.Type == AllianceType.ByRequest)
                {
                    childTransform.GetComponent<TextMeshPro>().text = LanguageManager.getText(290);
                }
                else
                {
                    childTransform.GetComponent<TextMeshPro>().text = LanguageManager.getText(203);
                }
                _joinButton.SetActive(true);
            }
            // Leave is offered to members who are not the leader and are viewing their own
            // alliance. The && puts HasAlliance first, so IsMyAlliance() runs only for players who
            // have an alliance.
            if (UserObject.MyUser.HasAlliance && IsMyAlliance() && !IsLeader())
            {
                _leaveButton.SetActive(true);
            }
            _allianceProfileVisibility.show();
            _memberListDraggable.show();
            // Resets the draggable list, which has just been refilled, so it starts from its reset
            // position.
            UiUser.ResetDraggable(_memberListDraggable.gameObject);
        }

        /// <summary>
        /// Hides the four action buttons so OpenProfile can switch on only the ones that fit the
        /// current viewer.
        /// </summary>
        private void ResetProfile()
        {
            _editButton.SetActive(false);
            _messageButton.SetActive(false);
            _joinButton.SetActive(false);
            _leaveButton.SetActive(false);
        }

        /// <summary>
        /// Swaps the leader with index 0. The loop keeps going afterwards, but the old first member
        /// now sits at the leader's old index and does not match, so there is only one swap. For
        /// example, [A,B,L,C] becomes [L,B,A,C].
        /// </summary>
        private void PlaceLeaderAtTheTopOfList()
        {
            for (var i = 0; i < _currentAlliance.Members.Count; i++)
            {
                if (_currentAlliance.Members[i].Id == _currentAlliance.Leader)
                {
                    var rest = _currentAlliance.Members[0];
                    _currentAlliance.Members[0] = _currentAlliance.Members[i];
                    _currentAlliance.Members[i] = rest;
                }
            }
        }

        /// <summary>
        /// Compares against the shown alliance, which may not be the player's own.
        /// </summary>
        private bool IsLeader()
        {
            return _currentAlliance.Leader == UserObject.MyUser.Id;
        }

        /// <summary>
        /// Dereferences UserObject.MyUser.Alliance, so the player must have an alliance object.
        /// </summary>
        private bool IsMyAlliance()
        {
            return UserObject.MyUser.Alliance.Id == _currentAlliance.Id;
        }

        /// <summary>
        /// Returns false instead of failing when the player has no alliance object.
        /// </summary>
        public bool IsMyAlliance(int allianceId)
        {
            return UserObject.MyUser.Alliance != null && UserObject.MyUser.Alliance.Id == allianceId;
        }

        /// <summary>
        /// Draws at most five rows, each cloned from the template. After reparenting, each row is
        /// moved 110 units further down, so row 3 ends up 330 below where its clone landed.
        /// </summary>
        private void DrawMembers()
        {
            int members = Mathf.Min(_currentAlliance.Members.Count, 5);
            for (int i = 0; i < members; i++)
            {
                GameObject g = Instantiate(_profileMemberObj.gameObject, _profileMemberObj.position, _profileMemberObj.rotation) as GameObject;
                var m = g.transform;
                var user = _currentAlliance.Members[i];
                var td1T = m.Find("td1");
                td1T.FindChild("name").GetComponent<TextMeshPro>().text = user.Name;
                td1T.FindChild("levelText").GetComponent<TextMeshPro>().text = user.Level().ToString();
                td1T.FindChild("leader").gameObject.SetActive(_currentAlliance.Leader == user.Id);

                var miniMenu = td1T.FindChild("minimenu");
                // The user id is stored for click handlers that read the selected object's
                // DataContainer, such as RequestPlayerProfile.
                var data = miniMenu.GetOrAddComponent<DataContainer>();
                data.SetValue(user.Id);

                // Kick buttons appear only when the viewer leads the shown alliance, and never on
                // the viewer's own row; the id goes to KickMember.
                if (IsLeader() && user.Id != UserObject.MyUser.Id)
                {
                    var kickObj = m.Find("kickMember");
                    data = kickObj.GetOrAddComponent<DataContainer>();
                    data.SetValue(user.Id);

                    kickObj.gameObject.SetActive(true);
                }

                var td3T = m.Find("td3");
                var pointsT = td3T.FindChild("points");
                pointsT.GetComponent<TextMeshPro>().text = _currentAlliance.Members[i].Xp.ToString();

                m.parent = _memberListDraggable.transform;
                m.localPosition += Vector3.up * i * -110;
                m.localScale = Vector3.one;

                g.SetActive(true);
            }
        }

        /// <summary>
        /// Destroys every child of the profile list except the template. Unity's Destroy takes
        /// effect after the current update, so childCount and the indices stay stable during the
        /// loop.
        /// </summary>
        private void ClearMembers()
        {
            for (var i = 0; i < _memberListDraggable.transform.childCount; i++)
            {
                var child = _memberListDraggable.transform.GetChild(i);
                if (child != _profileMemberObj)
                {
                    Destroy(child.gameObject);
                }
            }
        }


        /// <summary>
        /// Rebuilds the members tab with up to ten rows spaced 88 units apart. Active children are
        /// destroyed first, so the inactive template survives.
        /// </summary>
        public void InitializeMembers()
        {
            // Without an alliance or member list there is nothing to draw, and the old rows stay
            // in place.
            if (_currentAlliance == null || _currentAlliance.Members == null)
            {
                return;
            }
            for (int i = 0; i < _membersHolder.childCount; i++)
            {
                var g = _membersHolder.GetChild(i).gameObject;
                if (g.activeSelf)
                {
                    Destroy(g);
                }
            }
            // Same leader-first swap as PlaceLeaderAtTheTopOfList, done here so the rows below
            // start with the leader.
            for (int i = 0; i < _currentAlliance.Members.Count; i++)
            {
                if (_currentAlliance.Members[i].Id == _currentAlliance.Leader)
                {
                    var rest = _currentAlliance.Members[0];
                    _currentAlliance.Members[0] = _currentAlliance.Members[i];
                    _currentAlliance.Members[i] = rest;
                }
            }
            int members = Mathf.Min(_currentAlliance.Members.Count, 10);
            for (int i = 0; i < members; i++)
            {
                var user = _currentAlliance.Members[i];
                GameObject g = Instantiate(_memberListObject.gameObject, _memberListObject.position, _memberListObject.rotation) as GameObject;
                var m = g.transform;
                m.Find("lvl").gameObject.GetComponent<TextMeshPro>().text = user.Level().ToString();
                m.Find("name").gameObject.GetComponent<TextMeshPro>().text = user.Name;
                m.Find("leader").gameObject.SetActive(_currentAlliance.Leader == user.Id);
                var infoTransform = m.Find("info");
                var data = infoTransform.GetOrAddComponent<DataContainer>();
                data.SetValue(user.Id);

                m.parent = _membersHolder;
                m.localScale = Vector3.one;
                // The position is reset to the template's local position before offsetting, so row
                // i sits i*88 below it; row 2 is at -176.
                m.localPosition = _memberListObject.localPosition;
                m.localPosition -= Vector3.up * i * 88;

                g.SetActive(true);

            }


        }
        /// <summary>
        /// Destroys previous recommended rows, keeping the template, and queues the fetch; the rows
        /// are rebuilt in GetRecommendedAlliancesSuccess.
        /// </summary>
        public void InitializeRecommended()
        {
            for (var i = 0; i < _recommendedHolder.childCount; i++)
            {
                var child = _recommendedHolder.GetChild(i);
                if (child != _recommendedItem)
                {
                    Destroy(child.gameObject);
                }
            }
            ClientRequestQueue.AddItem(new ApiRequests.GetRecommendedAlliancesRequest(), GetRecommendedAlliancesSuccess);
        }

        /// <summary>
        /// Keeps the first two alliances of the reply and draws each one 200 units below the
        /// previous, so the second row sits at -200 from the template.
        /// </summary>
        private void GetRecommendedAlliancesSuccess(Response response)
        {
            List<ClientAlliance> recommendList = response.DataJToken.ToObject<List<ClientAlliance>>();
            Recommended = recommendList.Take(2).ToList();

            for (int i = 0; i < Recommended.Count; i++)
            {
                GameObject g = Instantiate(_recommendedItem.gameObject, _recommendedItem.position, _recommendedItem.rotation) as GameObject;
                var m = g.transform;
                var recommendedAlliance = Recommended[i];

                m.FindChild("name").gameObject.GetComponent<TextMeshPro>().text = Recommended[i].Name;

                TextMeshPro typeLabel = m.FindChild("Type/type").GetComponent<TextMeshPro>();
                switch (Recommended[i].Type)
                {
                    case AllianceType.Open:
                        typeLabel.text = LanguageManager.getText(199);
                        break;
                    case AllianceType.ByRequest:
                        typeLabel.text = LanguageManager.getText(201);
                        break;
                    // Any type other than Open or ByRequest shows the invite-only text.
                    default:
                        typeLabel.text = LanguageManager.getText(200);
                        break;
                }

                // The label formats get an empty argument because the numbers go into the separate
                // Members and Power texts below.
                m.FindChild("MembersLabel").GetComponent<TextMeshPro>().text = string.Format(LanguageManager.getText(228), string.Empty);
                m.FindChild("PowerLabel").GetComponent<TextMeshPro>().text = string.Format(LanguageManager.getText(372), string.Empty);

                var memberText = m.FindChild("Members/members");
                memberText.GetComponent<TextMeshPro>().text = string.Concat(recommendedAlliance.MemberCount, "/", recommendedAlliance.MaxMembers);
                var powerText = m.FindChild("Power/power");
                powerText.GetComponent<TextMeshPro>().text = string.Format("{0:n0}", recommendedAlliance.Power);
                var decsT = m.FindChild("desc");
                decsT.GetComponent<TextMeshPro>().text = recommendedAlliance.Text;

                var miniMenu = m.FindChild("minimenu");
                var data = miniMenu.GetOrAddComponent<DataContainer>();
                // The alliance id is stored where RequestAllianceProfileFromWorld can read it from
                // the clicked element.
                data.SetValue(recommendedAlliance.Id);

                m.parent = _recommendedHolder;
                m.localScale = Vector3.one;
                m.localPosition = _recommendedItem.localPosition - Vector3.up * 200 * i;

                g.SetActive(true);
            }
            // The label above the list shows one text in red when nothing came back and another in
            // white otherwise.
            var noLabel = _recommendedHolder.parent.FindChild("Label").gameObject.GetComponent<TextMeshPro>();
            if (Recommended.Count == 0)
            {
                noLabel.text = LanguageManager.getText(234);
                noLabel.color = Color.red;
            }
            else
            {
                noLabel.text = LanguageManager.getText(229);
                noLabel.color = Color.white;
            }
        }


        /// <summary>
        /// Recreates one row per feed entry. Entries with RequestTroops 0 use the message sample
        /// and advance the offset by 120; others use the donate sample and advance it by 180. A
        /// feed of message, donate, message therefore gets offsets 0, -120 and -300, each added to
        /// its own sample's position.
        /// </summary>
        public void InitializeNews()
        {
            for (var i = 0; i < _newsHolder.childCount; i++)
            {
                var g = _newsHolder.GetChild(i).gameObject;
                if (g.activeSelf)
                {
                    Destroy(g.gameObject);
                }
            }
            int rowOffsetY = 0;
            var sampleT = _newsHolder.FindChild("requestSample");

            int count = 0;
            foreach (var feed in MessageFeed)
            {
                bool skip = false;
                if (feed.RequestTroops == 0)
                {
                    sampleT = _newsHolder.FindChild("message");
                }
                else
                {
                    foreach (var b in UserObject.MyUser.Bases)
                    {
                        if (!skip && b.Id == feed.RequestTroops)
                        {
                            skip = true;
                        }
                    }
                    sampleT = _newsHolder.FindChild("donate");
                }
                count++;
                GameObject g = Instantiate(sampleT.gameObject, sampleT.position, sampleT.rotation) as GameObject;
                var m = g.transform;
                m.parent = _newsHolder;
                m.localPosition = sampleT.localPosition + Vector3.up * rowOffsetY;
                m.localScale = sampleT.localScale;
                // Rows are named by their 1-based order in the feed.
                g.name = count.ToString();
                if (feed.RequestTroops == 0)
                {
                    rowOffsetY -= 120;
                }
                else
                {
                    rowOffsetY -= 180;
                }
                m.FindChild("message").GetComponent<TextMeshPro>().text = feed.Message;
                // Time is parsed as an int in the same units as Server.TimeStamp, and their
                // difference is the age that FormatTime.format2 shows. A non-integer Time makes
                // int.Parse throw.
                int age = Server.TimeStamp - int.Parse(feed.Time);
                m.FindChild("time").GetComponent<TextMeshPro>().text = FormatTime.format2(age);
                g.SetActive(true);
            }
        }

        /// <summary>
        /// Hides the news selection highlight.
        /// </summary>
        public void ResetSelector()
        {
            _flashObject.SetActive(false);
        }

        /// <summary>
        /// When the removed user is the local player, the alliance is dropped, the windows close
        /// and an alert shows. Otherwise only the first matching entry leaves the cached member
        /// list, and the HUD is not refreshed.
        /// </summary>
        public void RemoveMember(int userId)
        {
            if (UserObject.Instance.IsMe(userId))
            {
                UserObject.MyUser.Alliance = null;
                UserObject.MyUser.AllianceId = GameSettings.NoAllianceId;

                UserObject.Instance.UpdateAllianceInfo();
                CloseAllianceWindow();

                AlertsManager.Instance.Add(LanguageManager.getText(2816), HudAlertType.Info, HudAlertDuration.Long);
            }
            else
            {
                var allianceCache = UserObject.MyUser.Alliance;
                for (var i = 0; i < allianceCache.Members.Count; i++)
                {
                    if (allianceCache.Members[i].Id == userId)
                    {
                        allianceCache.Members.RemoveAt(i);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Appends to the player's alliance member list and refreshes the HUD. MyUser.Alliance must
        /// be non-null, and duplicates are not checked.
        /// </summary>
        public void AddMember(ClientUser member)
        {
            var allianceCache = UserObject.MyUser.Alliance;
            allianceCache.Members.Add(member);
            UserObject.Instance.UpdateAllianceInfo();
        }

        /// <summary>
        /// Removals of other alliances are ignored. For the player's own alliance, membership is
        /// cleared, pending invite requests for it are dropped, the windows close and an alert
        /// shows.
        /// </summary>
        public void AllianceRemoved(int allianceId)
        {
            if (allianceId != UserObject.MyUser.Alliance.Id) return;

            UserObject.MyUser.Alliance = null;
            UserObject.MyUser.AllianceId = GameSettings.NoAllianceId;

            UserObject.Instance.UpdateAllianceInfo();

            Messages.Instance.RemoveInviteRequestsForAlliance(allianceId);
            CloseAllianceWindow();
            AlertsManager.Instance.Add(LanguageManager.getText(2817), HudAlertType.Info, HudAlertDuration.Long);
        }

        /// <summary>
        /// Returns true as soon as one embassy in the current base is above level 0; an embassy
        /// still at level 0 does not count.
        /// </summary>
        private bool HasEmbassy()
        {
            var objects = World.Instance.CurrentBase.GetBuildingObjectsOfType(GameObjectId.Embassy);
            foreach (var o in objects)
            {
                if (o.Item.CurrentLevel() > 0)
                {
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Stores the reference only and draws nothing, so callers call OpenProfile afterwards.
        /// Passing UserObject.MyUser.Alliance shares one object, so edits to it show up in both
        /// places.
        /// </summary>
        public void SetCurrentAlliance(ClientAlliance newAlliance)
        {
            _currentAlliance = newAlliance;
        }
        #endregion
        /// <summary>
        /// HUD panels hidden when a profile opens, assigned at the end of Start.
        /// </summary>
        private Visibility _incomingInformationVisibililty;
        private Visibility _experiencePointsVisibility;
    }
}
