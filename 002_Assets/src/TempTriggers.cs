/*
 * Maps keys to tutorial calls: A sets up the research tutorial and plays a sequence, E reveals
 * conversation text, and Q hides it.
 */
using Assets.Tutorial.Scripts;
using UnityEngine;

public class TempTriggers : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
		if (Input.GetKeyDown("a"))
		{
			TutorialInstanceResearch.Initialize();
			TutorialManager.Instance.PlaySequenceInvoke();
		}
		if (Input.GetKeyDown("e"))
		{
			ConversationManager.Instance.RevealText(false, true, 1f);
		}
		if (Input.GetKeyDown("q"))
		{
			ConversationManager.Instance.HideText(false);
		}
	}
}
