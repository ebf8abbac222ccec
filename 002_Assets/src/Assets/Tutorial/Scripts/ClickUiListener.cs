/*
 * Publishes a TinyActionOnClick for this game object whenever the Unity event system reports a
 * pointer click on it.
 */
using Assets.Script.Utility.Messaging.MessageTypes;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Tutorial.Scripts
{
	public class ClickUiListener : MonoBehaviour, IPointerClickHandler
	{
		public void OnPointerClick(PointerEventData eventData)
		{
			MessageHub.Instance.Publish(new TinyActionOnClick(gameObject));
		}
	}
}
