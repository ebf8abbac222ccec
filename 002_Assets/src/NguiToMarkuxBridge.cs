/*
 * Offers one-line public methods, usable as UI event targets, that each switch the ViewManager to
 * one view. The shop methods first play the base view's button tween in reverse and cancel grid
 * movement.
 */
using Assets.MarkUX.ViewModels.Models;
using Jalberel.Shared.Enums;
using UnityEngine;

public class NguiToMarkuxBridge : MonoBehaviour
{
    public void SwitchToExplore() { ViewManager.Instance.SwitchView(ViewType.Exploration, null); }
    public void SwitchToMessages() { ViewManager.Instance.SwitchView(ViewType.Messages, null); }
    public void SwitchToAchievements() { ViewManager.Instance.SwitchView(ViewType.Achievements, null); }

    public void SwitchToChangeBaseName() { ViewManager.Instance.SwitchView(ViewType.ChangeBaseName, null); }
    public void SwitchToChangePlayerName() { ViewManager.Instance.SwitchView(ViewType.ChangePlayerName, null); }

    public void SwitchToHighscore()
    {
        ViewManager.Instance.SwitchView(ViewType.Highscore, null);
    }
    public void SwitchToShop()
    {
        Init.Instance.UiObjectsRoot.FindChild("BaseView/ButtonObject").GetComponent<TweenPosition>().PlayReverse();
        GridPlacer.Instance.CancelMovement();
        ViewManager.Instance.SwitchView(ViewType.Shop, null);
    }
	public void SwitchToShopIap() {
        Init.Instance.UiObjectsRoot.FindChild("BaseView/ButtonObject").GetComponent<TweenPosition>().PlayReverse();
        GridPlacer.Instance.CancelMovement();
        // Same steps as SwitchToShop, but passes ShopTab.Packages as the view parameter.
        ViewManager.Instance.SwitchView(ViewType.Shop, ShopTab.Packages);
    }
}
