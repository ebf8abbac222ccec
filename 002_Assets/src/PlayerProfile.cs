/*
 * Shows a player's profile panel. OpenPlayerProfile requests the user from the server, and the
 * success handler stores the user and calls Show. Show rebuilds the base list from a template row,
 * fills the level, name, power and alliance fields, and sets up the alliance and invite buttons.
 * Start looks up the UI references under the UI root's Player object, so Show, Hide and ClearBases
 * need Start to have run. Awake sets the static Instance.
 */
using System.Collections;
using System.Linq;
using Assets.Script.Game.Alliance;
using Assets.Script.Utility;
using WelveRix.Network;
using Jalberel.Shared.ApiRequests;
using Jalberel.Shared.Models.Dto;
using UnityEngine;

public class PlayerProfile : MonoBehaviour
{
    /// <summary>
    /// Set as soon as a profile is requested, before the response arrives.
    /// </summary>
    public static int LastUserId;

    public static PlayerProfile Instance;

    #region UI

    private Transform _rootObject;

    private TMPro.TextMeshPro _level;
    private TMPro.TextMeshPro _uname;
    private TMPro.TextMeshPro _power;
    private TMPro.TextMeshPro _allianceName;

    private Transform _baseScrollView;
    private Transform _baseListItem;

    private GameObject _allianceIcon;

    private Transform _inviteButton;
    private Transform _viewAllianceButton;

    /// <summary>
    /// Show dereferences this, so Show has to follow a successful user request.
    /// </summary>
    private ClientUser _currentUser; // current profile being displayed

    #endregion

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
    }

    // Use this for initialization
    void Start()
    {
        _rootObject = Init.Instance.UiObjectsRoot.FindChild("Player");

        //grab references to UI elements
        _level = _rootObject.FindChild("info/levelIcon/level").GetComponent<TMPro.TextMeshPro>();
        _uname = _rootObject.FindChild("info/name").GetComponent<TMPro.TextMeshPro>();
        _power = _rootObject.FindChild("info/power").GetComponent<TMPro.TextMeshPro>();
        _allianceName = _rootObject.FindChild("info/alliance").GetComponent<TMPro.TextMeshPro>();

        _baseScrollView = _rootObject.FindChild("bg/baseScrollView");
        _baseListItem = _rootObject.FindChild("bg/baseScrollView/_itemTemplate");

        _allianceIcon = _rootObject.FindChild("info/alliance/allianceIcon").gameObject;

        _viewAllianceButton = _rootObject.FindChild("viewAllianceBtn");
        _inviteButton = _rootObject.FindChild("inviteBtn");
    }

    public void Hide()
	{
        // Hides the big background and the panel, then removes the base rows.
        Init.Instance.BackgroundBig.hide();
        _rootObject.GetComponent<Visibility>().hide();

        // remove bases from previous user
        ClearBases();
	}

    public void Show()
    {
        // remove bases from previous user
        ClearBases();

        // populate fields and add bases 
        PopulateFields(_currentUser);
        PopulateAllianceFields(_currentUser);
        foreach (var b in _currentUser.Bases)
        {
            AddBaseToUiList(b.Id, b);
        }

        // The scroll view's position is reset 0.2 s after the new rows are added.
        StartCoroutine(RepositionScrollViewWithDelay(0.2f));

        Init.Instance.BackgroundBig.show();
        _rootObject.GetComponent<Visibility>().show();
    }

    public void OpenPlayerProfile(int userId)
	{
        LastUserId = userId;

        // The pending indicator started here is cancelled in GetUserSuccess.
        PendingAction.Instance.CommunicatingWithServer(PendingAction.ActionType.General, 1f);
        ClientRequestQueue.AddItem(new GetUserRequest(userId), GetUserSuccess, null, null);
	}

    private void GetUserSuccess(Response response)
    {
        PendingAction.Instance.CancelCommunication();

        _currentUser = response.DataJToken.ToObject<ClientUser>();

        Show();
    }

    /// <summary>
    /// Add a player base to the scroll view
    /// </summary>
	public void AddBaseToUiList(int id, ClientBase baseInfo)
    {
        // represent base location as a string
        string str = baseInfo.X() + "," + baseInfo.Y();

		//create new player base item to go into scroll panel by cloning template
		var baseListItem = NGUITools.AddChild(_baseScrollView.gameObject, _baseListItem.gameObject);

		// NGUITools.AddChild clones the template row under the scroll view.
		if (baseListItem != null)
		{
			//set name for store data in list item
			baseListItem.name = "base_" + id + "_listitem";
			// The label child is renamed to the coordinate string, for example "12,7", so the next
			// line has to find it by that new name.
			baseListItem.transform.FindChild("basename").name = str;

			//update name
			baseListItem.transform.FindChild(str).GetComponent<TMPro.TextMeshPro>().text = baseInfo.Name;

			//set to active so viewable
			baseListItem.SetActive(true);
		}
	}

    /// <summary>
    /// Reposition UIScrollView, with optional delay if items are not being re-positioned quickly.
    /// </summary>
    private IEnumerator RepositionScrollViewWithDelay(float delay = 0)
    {
        yield return new WaitForSeconds(delay);
        _baseScrollView.gameObject.GetComponent<UIScrollView>().ResetPosition();
    }

    /// <summary>
    /// Removes the bases from the list
    /// </summary>
    public void ClearBases()
    {
        // The template row is kept because every base row is cloned from it. Destroy is deferred
        // in Unity, so the child list does not change while this loop runs.
        foreach (Transform child in _baseScrollView)
        {
            if (child != _baseListItem)
            {
                Destroy(child.gameObject);
            }
        }
    }

    /// <summary>
    /// Sets essential data fields for this user
    /// </summary>
    public void PopulateFields(ClientUser user)
    {
        _level.text = user.Level().ToString();
        _uname.text = user.Name;
        // The n0 format groups thousands and drops decimals. Example: 1234567 becomes "1,234,567"
        // under a culture that uses comma separators.
        _power.text = $"{user.Power:n0}";

        // With no alliance the old text stays, but PopulateAllianceFields hides the label.
        if (user.HasAlliance)
        {
            _allianceName.text = user.AllianceName;
        }
    }

    private void PopulateAllianceFields(ClientUser user)
    {
        // The reset hides every alliance and invite element, so each Show switches on only what
        // applies to this profile.
        ResetAllianceFields();

        if (user.HasAlliance)
        {
            _allianceName.gameObject.SetActive(true);

            // The alliance id goes into the static LastAllianceId and into the view button's
            // DataContainer.
            AllianceObject.LastAllianceId = user.AllianceId;
            var dc = _viewAllianceButton.GetOrAddComponent<DataContainer>();
            dc.SetValue(AllianceObject.LastAllianceId);

            _viewAllianceButton.gameObject.SetActive(true);
            _allianceIcon.SetActive(true);
        }

        var showInviteButton = UserObject.MyUser.HasAlliance == true;
        if (showInviteButton)
        {
            // The invite button is visible only if the viewer leads an alliance, the profile is
            // someone else's, and that user is not in the viewer's alliance.
            var showInviteStuff = UserObject.MyUser.IsLeaderOfAlliance == true && UserObject.MyUser.Id != user.Id &&
                UserObject.MyUser.AllianceId != user.AllianceId;
            if (showInviteStuff)
                _inviteButton.gameObject.SetActive(true);

            // The invite state is set even while the button is hidden. It is inactive when this
            // user already has an invite or the viewer's alliance is full; otherwise the active
            // look shows and the button is enabled.
            if (Messages.Instance.UserAlreadyHasInvite(user.Id) || UserObject.MyUser.Alliance.IsFull())
            {
                _inviteButton.FindChild("deactive").gameObject.SetActive(true);
            }
            else
            {
                _inviteButton.FindChild("active").gameObject.SetActive(true);
                _inviteButton.GetComponent<UIButton>().enabled = true;
            }
        }
    }

    private void ResetAllianceFields()
    {
        _viewAllianceButton.gameObject.SetActive(false);
        _inviteButton.gameObject.SetActive(false);

        _allianceName.gameObject.SetActive(false);
        _allianceIcon.SetActive(false);
        _viewAllianceButton.gameObject.SetActive(false);
        _inviteButton.FindChild("active").gameObject.SetActive(false);
        _inviteButton.FindChild("deactive").gameObject.SetActive(false);
        _inviteButton.GetComponent<UIButton>().enabled = false;
    }
    public void RequestAllianceProfile()
    {
        // Uses the alliance id of the profile currently shown.
        AllianceObject.Instance.RequestAllianceProfile(_currentUser.AllianceId);
    }
}
