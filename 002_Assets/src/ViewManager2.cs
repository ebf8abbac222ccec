/*
 * Owns the base info popup and exposes it through a lazily found singleton. The popup can be
 * opened from the strategy map, toggled from a base, or closed, and closing also resets the game's
 * base selection.
 */
using Assets.MarkUX.ViewModels;
using UnityEngine;

public class ViewManager2 : CustomView
{
    private static ViewManager2 _instance;

    public static ViewManager2 Instance
    {
        get
        {
            if (_instance == null)
            {
                // Looked up by absolute hierarchy path; if that path is missing, Find returns null
                // and GetComponent throws.
                _instance = GameObject.Find("/tmpBaseInfoPopupCanvas/LayoutRoot/ViewManager2").GetComponent<ViewManager2>();
            }
            return _instance;
        }
    }

    public BaseInfoPopup BaseInfoPopup;

    public void OpenBaseInfoPopupFromStrategy(Vector3 worldPosition, int baseId)
    {
        BaseInfoPopup.gameObject.SetActive(true);
        BaseInfoPopup.OpenFromStrategy(worldPosition, baseId);
    }

    public void ToggleBaseInfoPopupFromBase(Vector3 worldPosition, int baseId)
    {
        if (BaseInfoPopup.Enabled)
        {
            BaseInfoPopup.Close();
            return;
        }

        BaseInfoPopup.gameObject.SetActive(true);
        BaseInfoPopup.OpenFromBase(worldPosition, baseId);
    }

    public void CloseBaseInfoPopup()
    {
        BaseInfoPopup.Close();
        JalberelGame.Instance.ResetBaseSelection();
    }
}
