/*
 * Lets the player choose a player name, using the same flow of validate, show toast or queue a
 * request, and apply on success. On success the name is written into a TextMeshPro label found
 * under the UI root and the view closes. If a tutorial is running, one tutorial sequence is
 * played. While the tutorial is active, the close button is refused, so the view can only be left
 * through a successful rename.
 */
using Assets.Tutorial.Scripts;
using MarkUX.Views;
using Jalberel.Shared.ApiRequests;
using Jalberel.Shared.Models.Dto;
using WelveRix.Network;
using TMPro;

public class ChangePlayerNameView : CustomView
{
    public ViewSwitcher Switcher;

    private string InputText;
    /// <summary>
    /// Ensures this view instance starts the tutorial sequence at most once, even if several
    /// success responses arrive.
    /// </summary>
    private bool _hasTriggeredTutorial;

    public bool ButtonIsDisabled = true;

    public override void Setup()
    {
    }

    public void InputValueChanged(InputField inputField)
    {
        InputText = inputField.Text;
        
        // Same rule as the base-name view: three or more characters enable the button.
        if (inputField.Text.Length > 2)
        {
            ButtonIsDisabled = false;
        }
        else
        {
            ButtonIsDisabled = true;
        }
    }

    public void ButtonClick()
    {
        if (ButtonIsDisabled)
        {
            ConfirmFailure();
        }
        else
        {
            ConfirmSuccess(InputText);
        }
    }

    private void ConfirmSuccess(string inputName)
    {
        PendingAction.Instance.CommunicatingWithServer(PendingAction.ActionType.General, 1f);

        ClientRequestQueue.AddItem(
            new ChangePlayerNameRequest(UserObject.MyUser.Id, inputName)
            , ChangePlayerNameSuccess,
            null,
            inputName
        );
    }

    private void ConfirmFailure()
    {
        var toastText = string.Format(LanguageManager.getText(2304), "3", "15");
        AlertsManager.Instance.Add(toastText, HudAlertType.Failure, HudAlertDuration.Normal);
    }

    private void ChangePlayerNameSuccess(Response response)
    {
        PendingAction.Instance.CancelCommunication();

        var name = response.QueueItem.PassedOnObject.ToString();
        // The label is looked up by the child path "Level/playername" under the UI objects root
        // each time.
        Init.Instance.UiObjectsRoot.FindChild("Level/playername").GetComponent<TextMeshPro>().text = name;
        // Closes before the tutorial check, so the sequence plays after the view is gone.
        Close();

        if (!_hasTriggeredTutorial && TutorialManager.Instance.InTutorial)
        {
            _hasTriggeredTutorial = true;
            TutorialManager.Instance.PlaySequence(-1);
        }
    }

    public void Switch(string view)
    {
        Switcher.SwitchTo(view, true);
    }

    public void CloseClick()
    {
        // During the tutorial the close request only shows a hint; the success callback calls
        // Close directly and so is not blocked.
        if (TutorialManager.Instance.InTutorial)
        {
            AlertsManager.Instance.Add("Please choose a name first!", HudAlertType.Info, HudAlertDuration.Normal);
            return;
        }

        Close();
    }

    public void Close()
    {
        ViewManager.Instance.CloseView();
    }
}
