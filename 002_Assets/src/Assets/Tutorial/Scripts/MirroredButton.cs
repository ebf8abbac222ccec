using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Tutorial.Scripts
{
    /// <summary>
    /// A transparent button on the tutorial canvas that covers the screen area of its target and
    /// runs the target's actions when tapped.
    /// </summary>
    public class MirroredButton : MonoBehaviour, IPointerClickHandler
    {
        public MirroredButtonSettings Settings;

        public void Initialize(MirroredButtonSettings settings)
        {
            Settings = settings;

            var target = settings.TargetRendererObject;
            if (target == null)
            {
                return;
            }

            Vector3 screenMin;
            Vector3 screenMax;
            GetScreenRect(target, settings.SourceCamera, out screenMin, out screenMax);

            var canvas = UiCanvas.Instance != null ? UiCanvas.Instance.GetCanvas() : null;
            var scale = canvas != null && canvas.scaleFactor > 0 ? canvas.scaleFactor : 1f;

            // Anchored at the bottom-left corner, so the anchored position is the screen position
            // in canvas units.
            var rectTransform = GetComponent<RectTransform>();
            rectTransform.anchorMin = Vector2.zero;
            rectTransform.anchorMax = Vector2.zero;
            rectTransform.pivot = new Vector2(0.5f, 0.5f);
            rectTransform.sizeDelta = new Vector2(Mathf.Abs(screenMax.x - screenMin.x), Mathf.Abs(screenMax.y - screenMin.y)) / scale;
            rectTransform.anchoredPosition = new Vector2((screenMin.x + screenMax.x) * 0.5f, (screenMin.y + screenMax.y) * 0.5f) / scale;

            transform.name = "Mirrored_" + target.name;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // A tap is a press and a release, so the press visuals run before the click.
            if (Settings.OnPointerDownAction != null)
            {
                Settings.OnPointerDownAction();
            }

            if (Settings.OnPointerUpAction != null)
            {
                Settings.OnPointerUpAction();
            }

            if (Settings.RunNguiButton)
            {
                var buttonObject = Settings.TargetButtonObject != null ? Settings.TargetButtonObject : Settings.TargetRendererObject;
                var nguiButton = buttonObject != null ? buttonObject.GetComponent<UIButton>() : null;

                if (nguiButton != null)
                {
                    nguiButton.OnClick();
                }
            }

            if (Settings.AppendedActions == null)
            {
                return;
            }

            // Copied first, since an action may clear the mirrored buttons and this one with them.
            foreach (var action in Settings.AppendedActions.ToArray())
            {
                if (action != null)
                {
                    action();
                }
            }
        }

        /// <summary>
        /// UI canvas targets are already in screen space; NGUI and world targets are projected
        /// through their camera from the bounds of their renderer or collider.
        /// </summary>
        private static void GetScreenRect(GameObject target, ActionSourceCamera sourceCamera, out Vector3 screenMin, out Vector3 screenMax)
        {
            var targetRect = target.transform as RectTransform;

            if (sourceCamera == ActionSourceCamera.UiCanvas && targetRect != null)
            {
                var size = new Vector3(targetRect.sizeDelta.x * targetRect.lossyScale.x, targetRect.sizeDelta.y * targetRect.lossyScale.y, 0);
                var bottomLeft = targetRect.position - new Vector3(size.x * targetRect.pivot.x, size.y * targetRect.pivot.y, 0);
                screenMin = bottomLeft;
                screenMax = bottomLeft + size;
                return;
            }

            var camera = sourceCamera == ActionSourceCamera.WorldCamera ? Init.Instance.mainCamera : Init.Instance.uiCamera;

            var bounds = new Bounds(target.transform.position, Vector3.zero);
            var renderer = target.GetComponent<Renderer>();
            var collider = target.GetComponent<Collider>();

            if (renderer != null)
            {
                bounds = renderer.bounds;
            }
            else if (collider != null)
            {
                bounds = collider.bounds;
            }

            screenMin = camera.WorldToScreenPoint(bounds.min);
            screenMax = camera.WorldToScreenPoint(bounds.max);
        }
    }
}
