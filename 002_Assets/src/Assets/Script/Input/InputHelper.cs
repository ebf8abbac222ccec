/*
 * Static helpers over Unity input. GetFingerPos maps the first touch, or the mouse off mobile,
 * through the main camera and Map.WorldToGridPos to a grid cell; the rest return raw screen
 * positions or detect mouse motion.
 */
using System.Linq;
using Jalberel.Shared.Models.Util;
using UnityEngine;

namespace Assets.Script.Input {
    public static class InputHelper {
        public static Point GetFingerPos() {
            var pos = Vector2.zero;
            if (UnityEngine.Input.touchCount >= 1)
                pos = UnityEngine.Input.GetTouch(0).position;
            // Off mobile the mouse position overrides any touch read above, so desktop input
            // always follows the mouse.
            if (!Application.isMobilePlatform)
                pos = UnityEngine.Input.mousePosition;
            Vector3 newPos = Init.Instance.mainCamera.ScreenToWorldPoint(pos);
            return Map.WorldToGridPos(newPos);
        }

        public static Vector2 GetInputPosition(int touchCount) {
            if (UnityEngine.Input.touchCount == 1)
                return UnityEngine.Input.GetTouch(0).position;
            if (UnityEngine.Input.touches.Any())
                return UnityEngine.Input.touches[0].position;
            return UnityEngine.Input.mousePosition;
        }

        public static Vector2 GetAnyInputPosition(bool touches) {
            if (touches)
                return UnityEngine.Input.touches[0].position;
            return UnityEngine.Input.mousePosition;
        }

        public static bool MouseHasMoved() {
            var x = UnityEngine.Input.GetAxis("MouseX");
            var y = UnityEngine.Input.GetAxis("MouseY");

            // Movement beyond 0.001 on either axis, in either direction, counts; smaller values
            // are treated as no movement.
            if (x > 0.001f) return true;
            if (x < -0.001f) return true;
            if (y > 0.001f) return true;
            if (y < -0.001f) return true;

            return false;
        }
    }
}
