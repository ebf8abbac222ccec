/*
 * Runs the alliance-panel chat with two fixed pools of MessageLimit reusable rows, one for global
 * chat and one for alliance chat. Awake must create the row and message lists before Start clones
 * the row templates into them. Picking a tab records the chat type and queues a fetch. Its success
 * callback replaces that type's static message list and redraws the rows by index. Sending queues
 * a request, and on success the text is inserted locally at the top of the current list, which is
 * trimmed to MessageLimit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Script.Game.Alliance;
using Assets.Script.Utility;
using WelveRix.Network;
using Newtonsoft.Json.Linq;
using Jalberel.Shared;
using Jalberel.Shared.ApiRequests;
using Jalberel.Shared.Enums;
using Jalberel.Shared.Handlers;
using Jalberel.Shared.Models.Dto;
using Jalberel.Shared.Models.Shared;
using Jalberel.Shared.Services;
using TMPro;
using UnityEngine;

public class Chat : MonoBehaviour
{
	/// <summary>
	/// Set by the first Awake. A later instance only logs an error and leaves this one in place.
	/// </summary>
	public static Chat Instance;

	/// <summary>
	/// Indexed by (int)ChatType. Row i of a type shows entry i of its list, and CreateChatMessage
	/// inserts at index 0, so local additions appear first.
	/// </summary>
	public static List<SharedChatMessage>[] ChatMessages;

	/// <summary>
	/// Rows per chat type, and also the most messages CreateChatMessage keeps in a list.
	/// </summary>
	private const int MessageLimit = 4;

	/// <summary>
	/// Defaults to Global, the first enum value, until a SetChat_ method runs. It selects which
	/// list, rows and request the other methods use.
	/// </summary>
	private ChatType _currentChatType;

	private void Awake()
	{
		if (Instance == null)
		{
			Instance = this;
		}
		else
		{
			Debugger.Error("Instance already declared, that's not right. Fix it or suffer the consequences...", Debugger.LogCategory.None);
		}

		// Created in Awake, not Start, so the lists exist before CreateChatItems fills them and
		// before any server callback writes ChatMessages.
		_chatObjects = new List<GameObject>[3];
		_chatObjects[(int)ChatType.Global] = new List<GameObject>(MessageLimit);
		_chatObjects[(int)ChatType.Alliance] = new List<GameObject>(MessageLimit);

		ChatMessages = new List<SharedChatMessage>[3];
		ChatMessages[(int)ChatType.Global] = new List<SharedChatMessage>(MessageLimit);
		ChatMessages[(int)ChatType.Alliance] = new List<SharedChatMessage>(MessageLimit);
	}

	private List<GameObject>[] _chatObjects;

	private Transform _chatUiObject;

	private GameObject _globalChatItem;

	private GameObject _allianceChatItem;

	private UIInput _input;

	private BoxCollider _globalChatDrag;

	private BoxCollider _allianceChatDrag;

    private GlobalChatUIGrid _globalChatGrid;

    private AllianceChatUIGrid _allianceChatGrid;

	private TextMeshPro _noMessage;

    private float _lastHeight = 0;

	// Use this for initialization
	private void Start()
	{
		_chatUiObject = Init.Instance.UiObjectsRoot.FindChild("Alliance/allianceSlider/slider/tabs/chat");

		// The "_msgNoAlliance" children are only templates; CreateChatItems clones them into the
		// rows actually shown.
		_globalChatItem = _chatUiObject.FindChild("globalChat/items/_msgNoAlliance").gameObject;
		_allianceChatItem = _chatUiObject.FindChild("allianceChat/items/_msgNoAlliance").gameObject;
		_globalChatDrag = _chatUiObject.FindChild("draggerPanel/globalChatDragger").GetComponent<BoxCollider>();
		_allianceChatDrag = _chatUiObject.FindChild("draggerPanel/allianceChatDragger").GetComponent<BoxCollider>();
		_input = _chatUiObject.FindChild("InputField/input").GetComponent<UIInput>();
        _globalChatGrid = _chatUiObject.FindChild("globalChat").GetComponent<GlobalChatUIGrid>();
        _allianceChatGrid = _chatUiObject.FindChild("allianceChat").GetComponent<AllianceChatUIGrid>();
		_noMessage = _chatUiObject.FindChild("nomessages").GetComponent<TextMeshPro>();
		// Must come after the lookups above, because it needs both grids and both templates.
		CreateChatItems();
	}

	/// <summary>
	/// Clones each template MessageLimit times under its grid. The rows are named "0" to "3" and
	/// start hidden, so row index i lines up with message index i.
	/// </summary>
	void CreateChatItems()
	{
		for (int i = 0; i < MessageLimit; i++)
		{
			GameObject newChild = NGUITools.AddChild(_globalChatGrid.gameObject, _globalChatItem);
			newChild.name = i.ToString();
			newChild.SetActive(false);
			_chatObjects[(int)ChatType.Global].Add(newChild);
		}

		for (int i = 0; i < MessageLimit; i++)
		{
			GameObject newChild = NGUITools.AddChild(_allianceChatGrid.gameObject, _allianceChatItem);
			newChild.name = i.ToString();
			newChild.SetActive(false);
			_chatObjects[(int)ChatType.Alliance].Add(newChild);
		}
	}

	/// <summary>
	/// Only the matching drag collider is enabled. The input is cleared and deselected so text
	/// typed for one chat does not carry over to the other.
	/// </summary>
	public void SetChat_Alliance()
	{
		_globalChatDrag.enabled = false;
		_allianceChatDrag.enabled = true;
		_currentChatType = ChatType.Alliance;
		// _currentChatType must be set first, because GetChatMessages and the callbacks choose the
		// request and rows from it.
		GetChatMessages();
	    _allianceChatGrid.repositionNow = true;

		_input.value = string.Empty;
		_input.isSelected = false;
	}

	public void SetChat_Global()
	{
		_globalChatDrag.enabled = true;
		_allianceChatDrag.enabled = false;
		_currentChatType = ChatType.Global;
		GetChatMessages();
	    _globalChatGrid.repositionNow = true;
        
		_input.value = string.Empty;
		_input.isSelected = false;
	}

	/// <summary>
	/// Shows the pending indicator for chat; the success callbacks dismiss it through
	/// CancelCommunication. The alliance branch reads UserObject.MyUser.Alliance.Id, so it needs
	/// the user to be in an alliance.
	/// </summary>
	public void GetChatMessages()
	{
		PendingAction.Instance.CommunicatingWithServer(PendingAction.ActionType.Chat, 1);

		if (_currentChatType == ChatType.Global)
		{
			ClientRequestQueue.AddItem(new GetChatMessagesRequest(), GetChatMessagesSuccess);
		}
		else
		{
			ClientRequestQueue.AddItem(new GetAllianceChatMessages(UserObject.MyUser.Alliance.Id), GetAllianceChatMessagesSuccess);
		}
	}

	/// <summary>
	/// Swaps in the server's whole alliance list, redraws it, and shows the "nomessages" label only
	/// when the list is empty.
	/// </summary>
	private void GetAllianceChatMessagesSuccess(Response response)
	{
		ClearAlliance();
		PendingAction.Instance.CancelCommunication();
		ChatMessages[(int)ChatType.Alliance] = response.DataJToken.ToObject<List<SharedChatMessage>>();

		UpdateChatMessages(ChatType.Alliance);

		if (ChatMessages[(int)ChatType.Alliance].Count == 0)
		{
		    _noMessage.enabled = true;
		}
		else
		{
            _noMessage.enabled = false;
		}
		_allianceChatGrid.repositionNow = true;
	}

	/// <summary>
	/// Same as the alliance callback but for global chat, and it repositions both grids.
	/// </summary>
	private void GetChatMessagesSuccess(Response response)
	{
		ClearMessages();
		PendingAction.Instance.CancelCommunication();
		ChatMessages[(int)ChatType.Global] = response.DataJToken.ToObject<List<SharedChatMessage>>();
		UpdateChatMessages(ChatType.Global);

		if (ChatMessages[(int)ChatType.Global].Count == 0)
        {
            _noMessage.enabled = true;
        }
        else
        {
            _noMessage.enabled = false;
        }
        
        _globalChatGrid.repositionNow = true;
        _allianceChatGrid.repositionNow = true;
	}

	/// <summary>
	/// Fills row i from message i, or hides row i when there are fewer messages. For example, with
	/// 2 messages rows 0 and 1 are filled and rows 2 and 3 are hidden.
	/// </summary>
	private void UpdateChatMessages(ChatType type)
	{
		for (int i = 0; i < MessageLimit; i++)
		{
			if (i < ChatMessages[(int)type].Count)
			{
				UpdateChatMessage(ChatMessages[(int)type][i]);
			}
			else
			{
				// Rows are taken from the current chat type, not from the type parameter.
				_chatObjects[(int)_currentChatType][i].SetActive(false);
			}
		}
	}

	/// <summary>
	/// Text that is empty or only whitespace after trimming sends nothing. The text rides along as
	/// PassedOnObject so SendChatMessageSuccess can show it once the server confirms.
	/// </summary>
	public void Submit()
	{
		string strMessage = _input.value.TrimWhiteSpace();
		if (!string.IsNullOrEmpty(strMessage))
		{
			if (_currentChatType == ChatType.Global)
			{
				ClientRequestQueue.AddItem(new SendChatMessageRequest(strMessage), SendChatMessageSuccess, passedOnObject: strMessage);
			}
			else
			{
				ClientRequestQueue.AddItem(new SendAllianceChatMessageRequest(UserObject.MyUser.AllianceId, strMessage), SendChatMessageSuccess, passedOnObject: strMessage);
			}
		}
	}

	/// <summary>
	/// Builds the user's own message locally, stamped with Server.TimeStamp and
	/// GameSettings.IdNotSet as its id. The alliance fields are filled only when the user has an
	/// alliance.
	/// </summary>
	private void CreateOwnChatMessage(string message)
	{
		var localMessage = new SharedChatMessage
		{
			Time = Server.TimeStamp,
			Id = GameSettings.IdNotSet,
			Text = message,
			UserId = UserObject.MyUser.Id,
			UserName = UserObject.MyUser.Name,
            UserXp = UserObject.MyUser.Xp,
			AllianceId = null,
			AllianceName = string.Empty
		};

		if (UserObject.MyUser.HasAlliance)
		{
			localMessage.AllianceId = UserObject.MyUser.Alliance.Id;
			localMessage.AllianceName = UserObject.MyUser.Alliance.Name;
		}

		CreateChatMessage(localMessage);
	}

	/// <summary>
	/// A message with a null AllianceId is dropped while the alliance panel is hidden. Otherwise,
	/// when the list already holds 4 messages, the one at index 3 is removed, the new one goes to
	/// index 0, and every row is redrawn.
	/// </summary>
	public void CreateChatMessage(SharedChatMessage message)
	{
	    if (message.AllianceId == null && !AllianceObject.Instance.IsPanelVisible)
	    {
	        return;
	    }
        
		var chatMessages = ChatMessages[(int)_currentChatType];

		if (chatMessages.Count >= MessageLimit)
		{
			chatMessages.RemoveAt(chatMessages.Count - 1);
		}
		chatMessages.Insert(0, message);

        UpdateChatMessages(_currentChatType);
	}

	private void UpdateChatMessage(SharedChatMessage message)
	{
		// The message's position in the current list picks the row with the same index. A message
		// not in the list draws nothing.
		int i = ChatMessages[(int)_currentChatType].IndexOf(message);
		if (i < 0)
		{
			return;
		}

		GameObject currentMessageObject = _chatObjects[(int)_currentChatType][i];
		if (MessageLimit < i)
		{
			currentMessageObject.SetActive(false);
		}

		UnityEngine.Transform infoComp = currentMessageObject.transform.FindChild("info");
		// Stores the sender's user id on the "info" child, adding a DataContainer if one is
		// missing.
		infoComp.GetOrAddComponent<DataContainer>().SetValue(message.UserId);

		int feedAction;
		// Feed messages carry an AllianceAction number as their text. It is rewritten into a
		// sentence on the shared object, so a later redraw no longer parses as a number and keeps
		// the sentence. A value with no case throws.
		if (message.IsAllianceFeedMessage && int.TryParse(message.Text, out feedAction))
		{
			switch ((AllianceAction)feedAction)
			{
				case AllianceAction.Create:
					message.Text = "Alliance was created";
					break;

				case AllianceAction.Join:
					message.Text = string.Format("{0} joined the alliance", message.UserName);
					break;

				case AllianceAction.Leave:
					message.Text = string.Format("{0} left the alliance", message.UserName);
					break;

				case AllianceAction.Disband:
					message.Text = "Alliance was disbanded";
					break;

				case AllianceAction.WasAttacked:
					message.Text = string.Format("An alliance member was attacked by {0}", message.UserName);
					break;

				default:
					throw new ArgumentOutOfRangeException();
			}

			message.UserName = "Info";
		}

		currentMessageObject.transform.FindChild("name").gameObject.GetComponent<TextMeshPro>().text = message.UserName;
		currentMessageObject.transform.FindChild("msg").gameObject.GetComponent<TextMeshPro>().text = message.Text;
		// Shows the age of the message, Server.TimeStamp minus message.Time, formatted by
		// FormatTime.format2.
		currentMessageObject.transform.FindChild("time").gameObject.GetComponent<TextMeshPro>().text = FormatTime.format2(Server.TimeStamp - message.Time);
		// The level is derived from the sender's XP through the IGameBalanceHandler service.
		currentMessageObject.transform.Find("medalion").Find("lvl").GetComponent<TextMeshPro>().text = ServiceLocator<IGameBalanceHandler>.Service.XpToLevel(message.UserXp).ToString();
		currentMessageObject.SetActive(true);
        _globalChatGrid.Reposition();
        _allianceChatGrid.Reposition();
	}

	/// <summary>
	/// Only empties the list; rows already shown stay visible until the next redraw.
	/// </summary>
	public void ClearMessages()
	{
		ChatMessages[(int)ChatType.Global].Clear();
	}

	public void ClearAlliance()
	{
		ChatMessages[(int)ChatType.Alliance].Clear();
	}

	/// <summary>
	/// Runs after the server accepts the send. It shows the sent text as a local message, resets
	/// the drag of the current grid's parent, clears the input and hides the "nomessages" label.
	/// </summary>
	private void SendChatMessageSuccess(Response response)
	{
		var messageSent = (string)response.QueueItem.PassedOnObject;
		CreateOwnChatMessage(messageSent);

		if (_currentChatType == ChatType.Global)
		{
			UiUser.ResetDraggable(_globalChatGrid.GetParent<GlobalChatUIGrid>());
		}
		else
		{
			UiUser.ResetDraggable(_allianceChatGrid.GetParent<AllianceChatUIGrid>());
		}

		_input.value = string.Empty;
		_input.isSelected = false;
	    _noMessage.enabled = false;
	}

	/// <summary>
	/// Values index the per-type arrays: Global is 0 and Alliance is 1.
	/// </summary>
	public enum ChatType
	{
		Global,
		Alliance
	}
}
