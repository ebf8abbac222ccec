/*
 * Shows a tutorial arrow under the tutorial effects root, animates it in after a delay, keeps it
 * on a target each frame, and fades it out before destroying it. Initialize must run first,
 * because it caches both cameras. A subclass sets _target, _offset and a follow flag. A world
 * target is projected through screen space into the effects camera, and a UI target is offset
 * directly.
 */
using System;
using DG.Tweening;
using UnityEngine;

namespace Assets.Tutorial.Scripts
{
	public class TutorialArrow : MonoBehaviour
	{
		public EventDelegate RemoveButton;
		public Transform Sprite;
		private bool _waitingForDelay;

		protected Transform _target;
		protected Vector3 _offset;
		protected bool _followWorld;
		protected bool _followUi;
		protected Camera _effectsCamera;
		protected Camera _mainCamera;

		public virtual void Initialize(Vector3 offset, GameObject target = null, bool follow = false, float delay = 0.0f)
		{
			transform.SetParent(TutorialManager.Instance.TutorialEffectsRoot);

			_effectsCamera = UiEffectsCamera.Instance.GetEffectsCamera();
			_mainCamera = Init.Instance.mainCamera;
			// Cancels any delayed start still pending from an earlier Initialize, so only the
			// latest one runs.
			CancelInvoke();
			Invoke("InitializeAfterDelay", delay);
			_waitingForDelay = true;
		}

		private void InitializeAfterDelay()
		{
			Transform arrowChild = transform.GetChild(0);
			// From() makes the child start 10 units higher and slide down to its current local
			// position.
			arrowChild.DOLocalMoveY(arrowChild.localPosition.y + 10, 0.4f).From();
			arrowChild.GetComponent<SpriteRenderer>().DOFade(1, 0.4f).OnComplete(() =>
			{
				// After the fade-in, the arrow bobs 2 units up and down forever (-1 loops, Yoyo).
				arrowChild.DOLocalMoveY(arrowChild.localPosition.y + 2, 0.8f).SetLoops(-1, LoopType.Yoyo);
			});
			_waitingForDelay = false;
		}

		private void LateUpdate()
		{
			if (_waitingForDelay) { return; }
			// With no target, the arrow keeps the position it was given, for example by
			// SetPositionFromBottomRight.
			if (_target == null) { return; }

			if (_followWorld)
			{
				var screenPos = _mainCamera.WorldToScreenPoint(_target.position); // Convert objects position to screen space
				transform.position = _effectsCamera.ScreenToWorldPoint(screenPos) + _offset; // Convert screen space to effect-camera world space
			}
			else if (_followUi)
			{
				transform.position = _target.position + _offset;
			}
		}

		public void SetPositionFromBottomRight(float x, float y)
		{
			var orthographicSize = _effectsCamera.orthographicSize;
			var orthographicSizeX = _effectsCamera.aspect * orthographicSize;
			var cornerPosition = new Vector3(orthographicSizeX, -orthographicSize, 0) + _effectsCamera.transform.position;
			// x and y are fractions of the half-width and half-height, measured inward from the
			// bottom-right corner. For example, x=0.5 and y=0.5 place the arrow halfway between
			// the corner and the camera centre.
			cornerPosition += new Vector3(-(orthographicSizeX * x), orthographicSize * y, 1);
			transform.position = cornerPosition;
		}

		public void Show()
		{
			gameObject.SetActive(true);
		}

		public void Hide()
		{
			gameObject.SetActive(false);
		}

		public void Remove()
		{
			// The arrow leaves the shared list at once, before the 0.4 s exit tween ends.
			TutorialUtilityArrows.ArrowList.Remove(this);
			Transform arrowChild = transform.GetChild(0);
			arrowChild.DOLocalMoveY(arrowChild.localPosition.y + 10, 0.4f);
			arrowChild.GetComponent<SpriteRenderer>().DOFade(0, 0.4f).OnComplete(RemoveCompleted);
		}

		private void RemoveCompleted()
		{
			Destroy(gameObject);
		}
	}
}
