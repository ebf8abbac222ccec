/*
 * Shows and hides the tutorial pinch-zoom finger, which Initialize finds once by scene path and
 * which must exist before the other calls. Hiding ends by switching off the object and both arrow
 * children, so the next show activates only one.
 */
using DG.Tweening;
using UnityEngine;

namespace Assets.Tutorial.Scripts
{
	public class TutorialUtilityVisualAids
	{
		[HideInInspector]
		private static GameObject FingerZoom;

		public static void Initialize()
		{
			FingerZoom = GameObject.Find("Canvas/TutorialCanvas/TutorialFingerZoom").gameObject;
		}

		public static void ShowFingerZoom(bool inZoom)
		{
			// Starting from zero scale makes the 0.5 s elastic DOScale grow the finger from
			// nothing.
			FingerZoom.transform.localScale = Vector3.zero;
			FingerZoom.SetActive(true);
			FingerZoom.transform.DOScale(1, 0.5f).SetEase(Ease.OutElastic);
			AudioHandler.Instance.FxManager.PlayOneShot("Plopp", 1.0f);

			if (inZoom)
			{
				FingerZoom.FindChild("ArrowsIn").gameObject.SetActive(true);
			} else {
				FingerZoom.FindChild("ArrowsOut").gameObject.SetActive(true);
			}

		}

		public static void HideFingerZoom()
		{
			AudioHandler.Instance.FxManager.PlayOneShot("Plopp", 1.0f);
			// The deactivation waits for the 0.4 s shrink to complete.
			FingerZoom.transform.DOScale(0, 0.4f).OnComplete(HideFingerZoomComplete);
		}

		private static void HideFingerZoomComplete()
		{
			FingerZoom.SetActive(false);
			FingerZoom.FindChild("ArrowsIn").gameObject.SetActive(false);
			FingerZoom.FindChild("ArrowsOut").gameObject.SetActive(false);
		}
	}
}
