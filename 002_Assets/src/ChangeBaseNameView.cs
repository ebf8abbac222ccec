/*
 * Lets the player rename the current base. Setup puts the base's current name into the input
 * field. Each edit stores the latest text and recalculates whether the button is disabled. A click
 * then either shows a failure toast or queues a ChangeBaseNameRequest with the typed name
 * attached. The success callback reads that name back, applies it to the current base and closes
 * the view.
 */
using MarkUX;
using MarkUX.Views;
using Jalberel.Shared.ApiRequests;
using Jalberel.Shared.Models.Dto;
using WelveRix.Network;
using Button = UnityEngine.UI.Button;

public class ChangeBaseNameView : CustomView
{
    public InputField NameInput;
    public ViewSwitcher Switcher;

    private string InputText;

    public bool ButtonIsDisabled = true;

    public override void Setup()
    {
        SetValue(() => NameInput.InputText.Text, World.Instance.CurrentBase.Name());
    }

    public void InputValueChanged(InputField inputField)
    {
        InputText = inputField.Text;
        // Only text longer than two characters enables confirmation; "Ab" has length 2 and keeps
        // the button disabled.
        ButtonIsDisabled = inputField.Text.Length <= 2;
    }

    public void ButtonClick()
    {
        // The button starts disabled, so a click before any edit shows the toast even though Setup
        // filled in a name.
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
        // Marks a server round trip as pending; the success callback cancels it.
        PendingAction.Instance.CommunicatingWithServer(PendingAction.ActionType.General, 1f);

        ClientRequestQueue.AddItem(
            new ChangeBaseNameRequest(World.Instance.CurrentBase.Id, inputName)
            , ChangeBaseNameSuccess,
            null,
            inputName
        );
    }

    private static void ConfirmFailure()
    {
        var toastText = string.Format(LanguageManager.getText(2304), "3", "15");
        AlertsManager.Instance.Add(toastText, HudAlertType.Failure, HudAlertDuration.Normal);
    }

    private void ChangeBaseNameSuccess(Response response)
    {
        PendingAction.Instance.CancelCommunication();

        // Uses the name handed to AddItem with the request rather than InputText, which may have
        // changed since sending.
        var name = response.QueueItem.PassedOnObject.ToString();
        World.Instance.CurrentBase.ChangeName(name);
        ViewManager.Instance.CloseView();
    }

    public void Switch(string view)
    {
        Switcher.SwitchTo(view, true);
    }

    public void CloseClick()
    {
        ViewManager.Instance.CloseView();
    }
}
