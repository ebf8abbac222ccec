/*
 * Shows a top-ten highscore list for players or alliances and opens a profile for the picked
 * entry. Setup and every tab change call UpdateList, which queues a toplist request for the
 * current tab. The shared success callback sorts the reply by rank, keeps ten entries, fills their
 * display fields and refreshes the views. The list is static, so every HighscoreView instance
 * reads and replaces the same entries. OnSelection maps a button back to an entry by its position
 * and closes the view after opening the profile.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WelveRix.Network;
using Jalberel.Shared;
using Jalberel.Shared.ApiRequests;
using Jalberel.Shared.Handlers;
using Jalberel.Shared.Models.Shared;
using Jalberel.Shared.Services;
using UnityEngine;
using BestHTTP;
using BestHTTP.Extensions;
using MarkUX.Views;


public class HighscoreView : CustomView
{
    public static List<HighscoreItemPresentation> HighscoreList = new List<HighscoreItemPresentation>();
    private HighscoreTab _currentTab;

    public bool ShowLevel;

    public override ViewType Type { get { return ViewType.Highscore; } }

    public override void Setup()
    {
        UpdateList();
    }

    void UpdateList()
    {
        // The pending indicator started here is cancelled only in GetTopListSuccess, and no
        // failure callback is passed to the queue.
        PendingAction.Instance.CommunicatingWithServer(PendingAction.ActionType.General, 1f);
        switch (_currentTab)
        {
                case HighscoreTab.Player:
                ClientRequestQueue.AddItem(new GetToplistPlayersRequest(), GetTopListSuccess, null, null);
                break;
                case HighscoreTab.Alliance:
                ClientRequestQueue.AddItem(new GetToplistAlliancesRequest(), GetTopListSuccess, null, null);
                break;
        }
    }

    void GetTopListSuccess(Response response)
    {
        PendingAction.Instance.CancelCommunication();
        HighscoreList =
            response.DataJToken.ToObject<List<SharedTopListItem>>()
                .OrderBy(p => p.Rank)
                .Take(10)
                .Select(p => new HighscoreItemPresentation() { ToplistItem = p })
                .ToList();

        foreach (var item in HighscoreList)
            item.CalculateFields();

        // Levels are shown only on the player tab, though alliance entries still get a computed
        // level.
        ShowLevel = _currentTab == HighscoreTab.Player;
        UpdateViews();
    }

    public void OnSelection(CustomButton button)
    {
        // Presses that end a drag longer than 15 are ignored, so scrolling the list does not open
        // a profile.
        if (InputManager.Instance.IsDragging && InputManager.Instance.DragDistance > 15)
            return;
        if (button.Name == null)
            return;
        // The button name carries a 1-based position, so the name "3" selects HighscoreList[2].
        var presentation = HighscoreList[button.Name.ToInt32(0) - 1];
        var id = presentation.ToplistItem.Id;

        if (_currentTab == HighscoreTab.Alliance)
        {
            Assets.Script.Game.Alliance.AllianceObject.Instance.RequestAllianceProfile(id);
        }
        else
        {
            PlayerProfile.Instance.OpenPlayerProfile(id);
        }
        CloseClick();
    }
    #region UI Buttons

    public void TabSelectionChanged(CustomButton button)
    {
        switch (button.Id)
        {
                case "PlayerButton":
                _currentTab = HighscoreTab.Player;
                break;
                case "AllianceButton":
                _currentTab = HighscoreTab.Alliance;
                break;
        }
        // The list reloads even when the id matched neither tab.
        UpdateList();
    }
    public void CloseClick()
    {
        ViewManager.Instance.CloseView();
    }
    #endregion
}

public class HighscoreItemPresentation
{
    public SharedTopListItem ToplistItem;
    public int Level;
    public string FormatedPower;

    public void CalculateFields()
    {
        Level = ServiceLocator<IGameBalanceHandler>.Service.XpToLevel(ToplistItem.Xp);
        // Power is cast to int before it is formatted with commas.
        FormatedPower = Util.FormatComma((int)ToplistItem.Power);
    }
}
