/*
 * Keeps the two chat lists shown in the slide-in panel, global and alliance, each capped at the 30
 * newest messages. Setup queues a request for global messages. Its success handler replaces the
 * global list and, for a user in an alliance, queues the alliance request, whose handler replaces
 * the alliance list. Between loads, messages pushed through the message hub are split by
 * AllianceId and merged into the matching list. Every change goes through AddItemsToList and is
 * then announced with SetChanged.
 */
using MarkUX.Views;
using Jalberel.Shared.ApiRequests;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Jalberel.Shared.Models.Shared;
using WelveRix.Network;
using Assets.Script.Utility.Messaging.MessageTypes;

public class SlideInChatView : CustomView
{
	public ViewSwitcher ViewSwitcher;
	public InputField InputFieldChatMessage;
	public List<Assets.MarkUX.ViewModels.Models.ChatMessagePresentation> GlobalChatMessages = new List<Assets.MarkUX.ViewModels.Models.ChatMessagePresentation>(30);
	public List<Assets.MarkUX.ViewModels.Models.ChatMessagePresentation> AllianceChatMessages = new List<Assets.MarkUX.ViewModels.Models.ChatMessagePresentation>(30);


	void Start()
	{
		MessageHub.Instance.Subscribe<TinyChatMessage>(message => OnChatMessageReceived(message.Messages));
	}

	void OnChatMessageReceived(List<SharedChatMessage> messages)
	{
		if (GlobalChatMessages == null)
		{
			GlobalChatMessages = new List<Assets.MarkUX.ViewModels.Models.ChatMessagePresentation>();
			AllianceChatMessages = new List<Assets.MarkUX.ViewModels.Models.ChatMessagePresentation>();
		}

		// Messages without an AllianceId count as global; all others go to the alliance list.
		var globalMessages = messages.Where(p => p.AllianceId == null).ToList();
		AddItemsToList(ref GlobalChatMessages, globalMessages);

		SetChanged(() => GlobalChatMessages);

		var allianceMessages = messages.Where(p => p.AllianceId != null).ToList();
		AddItemsToList(ref AllianceChatMessages, allianceMessages);

		SetChanged(() => AllianceChatMessages);
	}

	public override void Setup()
	{
		GetChatMessages();
		ViewSwitcher.SwitchTo(0, true);
	}

	public void ButtonGlobal()
	{
		ViewSwitcher.SwitchTo(0, true);
	}

	public void ButtonAlliance()
	{
		ViewSwitcher.SwitchTo(1, true);
	}

	public void ButtonSend()
	{
		InputFieldChatMessage.Text = string.Empty;

		UpdateViews();
	}

	public void GetChatMessages()
	{
		ClientRequestQueue.AddItem(new GetChatMessagesRequest(), GetChatMessagesSuccess);
	}

	void GetAllianceChatMessagesSuccess(Response response)
	{
		var chatMessages = response.DataJToken.ToObject<List<SharedChatMessage>>();

		// Replaced rather than appended to, so a fresh load discards messages held from earlier
		// pushes.
		AllianceChatMessages = new List<Assets.MarkUX.ViewModels.Models.ChatMessagePresentation>(30);
		AddItemsToList(ref AllianceChatMessages, chatMessages);

		SetChanged(() => AllianceChatMessages);
	}

	void GetChatMessagesSuccess(Response response)
	{
		var chatMessages = response.DataJToken.ToObject<List<SharedChatMessage>>();

		GlobalChatMessages = new List<Assets.MarkUX.ViewModels.Models.ChatMessagePresentation>(30);
		AddItemsToList(ref GlobalChatMessages, chatMessages);

		SetChanged(() => GlobalChatMessages);

		if (UserObject.MyUser.HasAlliance)
		{
			ClientRequestQueue.AddItem(new GetAllianceChatMessages(UserObject.MyUser.Alliance.Id), GetAllianceChatMessagesSuccess);
		}
	}

	/// <summary>
	/// Takes the list by ref because it replaces it with a new sorted, trimmed list. Example: a
	/// full list of 30 plus 5 new messages gives 35, sorted newest first, and the 5 oldest are
	/// dropped.
	/// </summary>
	private void AddItemsToList(ref List<Assets.MarkUX.ViewModels.Models.ChatMessagePresentation> list, List<SharedChatMessage> newMessages)
	{
		// Add all converted chat messages to list
		for (int i = 0; i < newMessages.Count; ++i)
		{
			var chatMessagePresentation = new Assets.MarkUX.ViewModels.Models.ChatMessagePresentation(newMessages[i]);
			list.Add(chatMessagePresentation);
		}

		// Resize list and order by post time
		list = list.OrderByDescending(p => p.Message.Time).Take(30).ToList();
	}
}
