/*
 * Runs the search screen: the user types a query, SearchFor sends it through ClientRequestQueue,
 * and SearchSuccess keeps at most three users, bases and alliances from the reply. PopulateLists
 * then clones the _sample row into the draggable panel, one row per result of the selected type,
 * or shows the no-results label instead. Switching type with SetRequestType redraws from the
 * cached lists without a new request. Row buttons carry what a later click needs: alliance and
 * user ids go in a DataContainer, and base coordinates go in the button's name, which BaseGo
 * parses.
 */
using Assets.Script.Utility;
using WelveRix.Network;
using Newtonsoft.Json;
using Jalberel.Shared.ApiRequests;
using Jalberel.Shared.Models.Dto;
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

public class Search : MonoBehaviour
{
    private Transform _searchUiObject;
    private UIInput _searchText;
    private UIPanel _draggable;
    private Transform _sample;
    private TextMeshPro _noResultsLabel;
    /// <summary>
    /// Last deserialized server reply; only its first three entries per category reach the lists
    /// below.
    /// </summary>
    private ClientSearchResult _clientSearchResult;
    private List<ClientUser> _users = new List<ClientUser>();
    private List<ClientBase> _bases = new List<ClientBase>();
    private List<ClientAlliance> _alliances = new List<ClientAlliance>();
    /// <summary>
    /// Category being shown; SetRequestType changes it from a clicked button's name.
    /// </summary>
    private SearchType _searchType = SearchType.User; 

    /// <summary>
    /// Caches the widgets; this must run before any search or type change, since those use these
    /// fields.
    /// </summary>
    public void Start()
    {
        _searchUiObject = Init.Instance.UiObjectsRoot.FindChild("Search");
        _searchText = _searchUiObject.FindChild("InputField").GetComponent<UIInput>();
        _draggable = _searchUiObject.FindChild("list/bg_Search/draggablePanel").GetComponent<UIPanel>();
        _sample = _searchUiObject.FindChild("list/bg_Search/draggablePanel/_sample");
        _noResultsLabel = _searchUiObject.FindChild("NoResultsLabel").GetComponent<TextMeshPro>();
        // Shown at start because no search has run yet.
        _noResultsLabel.gameObject.SetActive(true);
    }

    public void Open()
    {
        ViewManager2.Instance.CloseBaseInfoPopup();
        Init.Instance.BackgroundBig.GetComponent<Visibility>().show();
        this.GetComponent<Visibility>().show();
        this.transform.FindChild("list/bg_Search/draggablePanel").GetComponent<Visibility>().show();
        GridPlacer.Instance.CancelMovement();
    }

    public void Close()
    {
        Init.Instance.BackgroundBig.GetComponent<Visibility>().hide();
        Init.Instance.glRelease();
        this.GetComponent<Visibility>().hide();
        this.transform.FindChild("list/bg_Search/draggablePanel").GetComponent<Visibility>().hide();
    }

    public void SetRequestType()
    {
        // The clicked object's name must be the integer value of a SearchType member; int.Parse
        // throws on any other name.
        int clickedTypeNo = int.Parse(UICamera.selectedObject.name);
        _searchType = (SearchType)clickedTypeNo;
        ClearSearchItemsList();
        PopulateLists();
    }

    public void SearchFor()
    {
        // Null, empty or whitespace-only input sends nothing and empties all three result lists.
        if (_searchText.value == null || _searchText.value.Trim() == string.Empty)
        {
            _users = new List<ClientUser>();
            _bases = new List<ClientBase>();
            _alliances = new List<ClientAlliance>();
            PopulateLists();
            _noResultsLabel.gameObject.SetActive(true);
        }
        else
        {
            // Marks a search as pending; SearchSuccess cancels this when the reply arrives.
            PendingAction.Instance.CommunicatingWithServer(PendingAction.ActionType.Search, 1);
            // Scroll offset, clip region and panel position are reset so new results start at the
            // top.
            _draggable.clipOffset = Vector2.zero;
            _draggable.baseClipRegion = new Vector4(0, 415, 1550, 460);
            _draggable.transform.localPosition = Vector3.zero;
            ClientRequestQueue.AddItem(new SearchRequest(_searchText.value), SearchSuccess);
        }
    }

    private void SearchSuccess(Response response)
    {
        PendingAction.Instance.CancelCommunication();
        _clientSearchResult = JsonConvert.DeserializeObject<ClientSearchResult>(response.DataJToken.ToString());

        // Take(3) keeps at most three results per category, so a reply with ten users shows three
        // rows.
        _users = _clientSearchResult.Users.Take(3).ToList();
        _bases = _clientSearchResult.Bases.Take(3).ToList();
        _alliances = _clientSearchResult.Alliances.Take(3).ToList();

        PopulateLists();
        Init.Instance.glRelease();
    }

    /// <summary>
    /// ClearSearchItemsList runs first, removing old rows and hiding the label. A category with
    /// results returns after drawing its rows. An empty category breaks out of the switch to show
    /// the label, and so does any type not listed.
    /// </summary>
    private void PopulateLists()
    {
        ClearSearchItemsList();
        switch (_searchType)
        {
            case SearchType.User:
                if (_users.Any())
                    PopulateUsers();
                else break;
                return;
            case SearchType.Base:
                if (_bases.Any())
                    PopulateBases();
                else break;
                return;
            case SearchType.Alliance:
                if (_alliances.Any())
                    PopulateAlliances();
                else break;
                return;
        }
        _noResultsLabel.gameObject.SetActive(true);
    }

    private void PopulateAlliances()
    {
        for (int index = 0; index < _alliances.Count; index++)
        {
            ClientAlliance alliance = _alliances[index];
            // Each row is a clone of _sample; the fields set below fill in that clone's children.
            GameObject newUi = Instantiate(_sample.gameObject, _sample.position, _sample.rotation) as GameObject;

            Transform newDisplayTransform = newUi.transform;
            newDisplayTransform.Find("name").gameObject.GetComponent<TextMeshPro>().text = alliance.Name;

            newDisplayTransform.Find("alliIco").gameObject.SetActive(true);

            newDisplayTransform.Find("Type").gameObject.SetActive(true);
            newDisplayTransform.Find("Type/currentType").GetComponent<TextMeshPro>().text = string.Empty + alliance.Type;

            newDisplayTransform.Find("Members").gameObject.SetActive(true);
            newDisplayTransform.Find("Members/memberCount").GetComponent<TextMeshPro>().text = alliance.MemberCount + "/" + alliance.MaxMembers;

            // The row is reparented before local scale and position are assigned, so both are
            // taken relative to the panel.
            newDisplayTransform.parent = _draggable.transform;
            newDisplayTransform.localScale = _sample.localScale;
            // Rows step down 120 units per index, so the third row (index 2) sits 240 below the
            // sample.
            newDisplayTransform.localPosition = _sample.localPosition - (Vector3.up * 120 * index);
            newUi.SetActive(true);

            Transform button = newDisplayTransform.Find("allianceButton");
            button.gameObject.SetActive(true);
            DataContainer iconData = button.GetOrAddComponent<DataContainer>();
            // The alliance id is kept on the button so a later click can read it.
            iconData.SetValue(alliance.Id);
        }
    }

    private void PopulateBases()
    {
        for (int index = 0; index < _bases.Count; index++)
        {
            ClientBase clientBase = _bases[index];
            GameObject newUi = Instantiate(_sample.gameObject, _sample.position, _sample.rotation) as GameObject;

            Transform newDisplayTransform = newUi.transform;
            newDisplayTransform.Find("name").gameObject.GetComponent<TextMeshPro>().text = clientBase.Name;

            newDisplayTransform.parent = _draggable.transform;
            newDisplayTransform.localScale = _sample.localScale;
            newDisplayTransform.localPosition = _sample.localPosition - (Vector3.up * 120 * index);
            newUi.SetActive(true);

            GameObject button = newDisplayTransform.Find("baseButton").gameObject;
            // The coordinates are stored in the button's name as "x,y", which BaseGo splits; a
            // base at 12, 34 gets "12,34".
            button.name = clientBase.X() + "," + clientBase.Y();
            button.SetActive(true);
        }
    }

    private void PopulateUsers()
    {
        for (int index = 0; index < _users.Count; index++)
        {
            ClientUser user = _users[index];
            GameObject newUi = Instantiate(_sample.gameObject, _sample.position, _sample.rotation) as GameObject;

            Transform newDisplayTransform = newUi.transform;
            newDisplayTransform.Find("name").GetComponent<TextMeshPro>().text = user.Name;

            newDisplayTransform.Find("playerIco").gameObject.SetActive(true);
            newDisplayTransform.Find("playerIco/Label").GetComponent<TextMeshPro>().text = user.Level().ToString();

            newDisplayTransform.parent = _draggable.transform;
            newDisplayTransform.localScale = _sample.localScale;
            newDisplayTransform.localPosition = _sample.localPosition - (Vector3.up * 120 * index);
            newUi.SetActive(true);

            Transform button = newUi.transform.Find("playerButton");
            button.gameObject.SetActive(true);
            DataContainer iconData = button.GetOrAddComponent<DataContainer>();
            // The user id is kept on the button so a later click can read it.
            iconData.SetValue(user.Id);
        }
    }

    /// <summary>
    /// Only active children are destroyed, and every row clone is activated when made, so all rows
    /// go while inactive children stay. Destroy takes effect after the current frame, so childCount
    /// does not shrink during this loop.
    /// </summary>
    private void ClearSearchItemsList()
    {
        _noResultsLabel.gameObject.SetActive(false);
        for (int i = 0; i < _draggable.transform.childCount; i++)
        {
            GameObject child = _draggable.transform.GetChild(i).gameObject;
            if (child.activeSelf)
                Destroy(child);
        }
    }

    public void BaseGo()
    {
        // Parses the "x,y" name set by PopulateBases; "12,34" moves the camera to 12 and 34.
        string[] coords = UICamera.selectedObject.name.Split(",".ToCharArray());
        World.Instance.MoveCameraToPositionAndReveal(false,int.Parse(coords[0]),int.Parse(coords[1]), 100f, true);
    }
}
