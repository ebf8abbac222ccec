using Assets.Script.Utility.Messaging.MessageTypes;
using UnityEngine;

namespace Assets.Tutorial.Scripts
{
	public class ClickWorldListener : MonoBehaviour
	{
		private Camera _raycastCamera;

		void Awake()
		{
			// The camera is chosen once, so later reparenting will not change it.
			_raycastCamera = GetRaycastCamera();
		}

		public void Update()
		{
			// A touch counts when it is released and the mouse when it is pressed. Either one
			// triggers the raycast below.
			if (Input.touchCount <= 0 || Input.GetTouch(0).phase != TouchPhase.Ended) // No touch was released this frame
			{
				if (Input.touchCount > 0 || !Input.GetMouseButtonDown(0)) // And the user did not down-click this frame instead
				{
					return;
				}
			}

			Vector3 pointerPosition = Input.touchCount > 0 ? (Vector3)Input.GetTouch(0).position : Input.mousePosition;
			Ray ray = _raycastCamera.ScreenPointToRay(pointerPosition);

			RaycastHit[] hits = Physics.RaycastAll(ray, 300.0f); // Can be more than one object because of the character, hence the neccessity for this for-loop

			foreach (RaycastHit hit in hits)
			{
				// Only a hit on this exact transform counts. Colliders on child objects are
				// ignored.
				if (hit.transform != transform) { continue; }

				MessageHub.Instance.Publish(new TinyActionOnClick(gameObject));
			}
		}

		private Camera GetRaycastCamera()
		{
			var root = transform.root;
			// Objects under the UIParticleCamera root cast their rays from that root's own camera.
			if (root.name == "UIParticleCamera")
			{
				return root.GetComponent<Camera>();
			}
			return Camera.main;
		}
	}
}
