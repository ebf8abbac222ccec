/*
 * Profile screen that keeps the player id passed to SetData, fills the player name from a server
 * reply, and closes when a named button is tapped.
 */
using WelveRix.Network;
using Jalberel.Shared.Models.Dto;
using System.Collections.Generic;

public class PlayerProfileView : CustomView
{
	public string PlayerName;
	public int PlayerLevel;
	public string AllianceName;
	private int _playerId;
	private ClientUser _currentUser;

	/// <summary>
	/// Static, so the list is shared by every instance and outlives each view.
	/// </summary>
	public static List<BaseItemPresentation> BasesList = new List<BaseItemPresentation>();

	public PlayerProfileView() { }

	public override void SetData(object data)
	{
		if (data != null)
		{
			// The data must be a boxed int; a null leaves the previous id in place.
			_playerId = (int)data;
		}
	}

	private void GetPlayerUserSuccess(Response response)
	{
		PendingAction.Instance.CancelCommunication();

		_currentUser = response.DataJToken.ToObject<ClientUser>();

		PlayerName = _currentUser.Name;
	}

	public override void Setup()
	{
		UpdateBasesList();
	}

	private void UpdateBasesList()
	{
	}

	public void OnSelection(MarkUX.Views.CustomButton button)
	{
		// A drag longer than 15 counts as a scroll rather than a tap, so the view stays open.
		if (InputManager.Instance.IsDragging && InputManager.Instance.DragDistance > 15f)
		{
			return;
		}

		if (null == button.Name)
		{
			return;
		}

		CloseClick();
	}

	public void CloseClick()
	{
		ViewManager.Instance.CloseView();
	}
}

public class BaseItemPresentation
{
	public int Id;
	public string Name;
}
