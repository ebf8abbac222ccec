/*
 * Collapsible alliance side panel with three tabs. Setup opens the chat tab by passing
 * TabSelectionChanged the same kind of selection data a tab click carries, and TabSelectionChanged
 * prepares the chosen child view before showing it. ToggleOpen slides the panel in or out and
 * flips the arrow.
 */
using DG.Tweening;
using MarkUX;
using MarkUX.Views;
using Jalberel.Shared.ApiRequests;
using System;
using UnityEngine;

public class SlideInView : CustomView
{
	public ViewSwitcher Switcher;
	public SlideInChatView ChatView;
	public SlideInFeedView FeedView;
	public SlideInMembersView MembersView;
	public Vector3 ArrowRotation = new Vector3(0, 0, 0);
	public string TabTitle;
	public bool IsOpen;
	public Region SlidePanel;

	public override void Setup()
	{
		TabTitle = "JOIN ALLIANCE";

		// A placeholder item with Id ButtonChat, so the chat tab is the one selected on setup.
		var dummyFlowListItem = new CustomFlowListItem();
		dummyFlowListItem.Id = "ButtonChat";

		var eventData = new CustomFlowListSelectionActionData();
		eventData.FlowListItem = dummyFlowListItem;

		TabSelectionChanged(eventData);
	}

	public void TabSelectionChanged(CustomFlowListSelectionActionData eventData)
	{
		var id = eventData.FlowListItem.Id;

		switch (id)
		{
			case "ButtonChat":
				ChatView.Setup();
				Switcher.SwitchTo(ChatView, false);
				break;
			case "ButtonFeed":
				FeedView.Setup();
				Switcher.SwitchTo(FeedView, false);
				break;
			case "ButtonMembers":
				MembersView.Setup();
				Switcher.SwitchTo(MembersView, false);
				break;
			default:
				throw new NotImplementedException("Invalid tab selection");
		}
	}

	public void ToggleOpen()
	{
		Debug.Log(IsOpen);

		if (IsOpen)
		{
			MarkTweener.Instance.PlaySpecificTween(MarkTweenSpecific.SlideInViewTransitionOut, SlidePanel.GetComponent<RectTransform>(), transform);
			this.SetValue(() => ArrowRotation, new Vector3(0, 0, 0)); // arrow down

		}
		else
		{
			MarkTweener.Instance.PlaySpecificTween(MarkTweenSpecific.SlideInViewTransitionIn, SlidePanel.GetComponent<RectTransform>(), transform);
			this.SetValue(() => ArrowRotation, new Vector3(0, 0, 180)); // arrow up
		}

		// Flipped only after the tween is chosen, so IsOpen true means the out tween plays on the
		// next call.
		IsOpen = !IsOpen;
	}
}
