/*
 * Keeps a single scene instance for social-login handling. Logging out re-keys the player to this
 * device's identifier through a queued server request, and the game pauses while the social
 * overlay hides it.
 */
using Facebook.Unity;
using WelveRix.Network;
using Jalberel.Shared;
using Jalberel.Shared.ApiRequests;
using Jalberel.Shared.Models.Dto;
using Jalberel.Shared.Util;
using TMPro;
using UnityEngine;

public class FacebookInitiliazer : MonoBehaviour
{
    public static FacebookInitiliazer Instance;

    public UIButton FacebookButton;

    private TextMeshPro _facebookButtonLabel;

    private void Awake()
    {
        // A second instance only logs an error; it is neither destroyed nor registered.
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Debugger.Error("Instance already declared, that's not right. Fix it or suffer the consequences...");
        }
    }

    private void OnInitComplete()
    {
        Debugger.Info("Facebook Init complete!");
    }

    public void FixLabel()
    {
    }

    public void Interact()
    {
    }

    public void FitilRestart()
    {
    }

    private void Logout()
    {
        FB.LogOut();
        // After logout, the player is bound back to the device identifier.
        UpdateUnique(SystemInfo.deviceUniqueIdentifier);
    }

    // response from server for device ids change request
    void ChangePlayerUniqueSuccess(Response response)
    {

    }

    private void UpdateUnique(string newUnique)
    {
        // The request carries the new identifier together with a hash of it computed by
        // SharedUtil.
        ClientRequestQueue.AddItem(new ChangePlayerUniqueIdRequest(UserObject.MyUser.Id, newUnique, SharedUtil.HashUnique(newUnique)), ChangePlayerUniqueSuccess);
    }

    private void OnHideUnity(bool isGameShown)
    {
        // A time scale of 0 freezes time-based updates until the game is shown again.
        if (!isGameShown)
        {
            // Pause the game - we will need to hide
            Time.timeScale = 0;
        }
        else
        {
            // Resume the game - we're getting focus again
            Time.timeScale = 1;
        }
    }
}
