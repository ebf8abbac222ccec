using UnityEngine;

namespace Assets.Tutorial.Scripts
{
	public class TutorialArrowWorld : TutorialArrow
	{
		public override void Initialize(Vector3 offset, GameObject target = null, bool follow = false, float delay = 0.0f)
		{
			base.Initialize(offset, target, follow, delay);
			_target = target.transform;
			_offset = offset;

			// Makes LateUpdate keep tracking the target through the main camera every frame once
			// the delay has passed.
			_followWorld = true;

			Vector3 screenPos = Camera.main.WorldToScreenPoint(target.transform.position); // Convert objects position to screen space
			transform.localPosition = UiEffectsCamera.Instance.GetComponent<Camera>().ScreenToWorldPoint(screenPos) + _offset; // Convert screen space to effect-camera world space
		}
	}
}
