/*
 * Publishes a TinyActionOnClick for this game object when the button is clicked.
 */
using Assets.Script.Utility.Messaging.MessageTypes;

namespace Assets.Tutorial.Scripts
{
	public class ClickNguiListener : UIButton
	{
		public override void OnClick()
		{
			MessageHub.Instance.Publish(new TinyActionOnClick(gameObject));
		}
	}
}
