using UnityEngine;

namespace Assets.Tutorial.Scripts
{
	/// <summary>
	/// Arrow for a UI target: placed at the target's position plus the offset, and kept there
	/// every frame when asked to follow.
	/// </summary>
	public class TutorialArrowUi : TutorialArrow
	{
		public override void Initialize(Vector3 offset, GameObject target = null, bool follow = false, float delay = 0.0f)
		{
			base.Initialize(offset, target, follow, delay);
			_offset = offset;

			if (target == null) { return; }

			_target = target.transform;
			_followUi = follow;
			transform.position = _target.position + _offset;
		}
	}
}
