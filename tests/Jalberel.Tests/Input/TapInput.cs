using UnityEngine;

namespace Jalberel.Tests.Input
{
    /// <summary>
    /// A tap on the screen: the pointer moves there, the button goes down for a few frames and comes up;
    /// NGUI's UICamera turns it into OnPress and OnClick for UICamera.fallThrough (which the game's
    /// InputManager makes itself in its Start) when no widget is under the pointer.
    /// </summary>
    internal static class TapInput
    {
        public static void Tap(Vector3 screenPoint)
        {
            UnityEngine.Input.mousePosition = screenPoint;
            UnityEngine.Input.SetMouseButton(0, true);
            StartedGame.RunFrames(2);
            UnityEngine.Input.SetMouseButton(0, false);
            StartedGame.RunFrames(2);
        }

        /// <summary>
        /// A long press and a drag: the button goes down and stays on the point for a second (a building under it
        /// is lifted to be moved), then the pointer moves to the other point a little each frame and the button
        /// comes up there.
        /// </summary>
        public static void LongPressAndDrag(Vector3 from, Vector3 to)
        {
            UnityEngine.Input.mousePosition = from;
            UnityEngine.Input.SetMouseButton(0, true);
            StartedGame.RunFrames(30);
            for (var i = 1; i <= 10; i++)
            {
                UnityEngine.Input.mousePosition = Vector3.Lerp(from, to, i / 10f);
                StartedGame.RunFrames(1);
            }
            UnityEngine.Input.SetMouseButton(0, false);
            StartedGame.RunFrames(2);
        }

        /// <summary>
        /// Where the collider of a building of the own base shows on the screen, the main camera moved over it
        /// first as the player scrolls there.
        /// </summary>
        public static Vector3 OnScreen(PlayerBuildingObject building)
        {
            var box = building.transform.FindChild("box/intersection").GetComponent<BoxCollider>();
            var camera = Init.Instance.mainCamera.transform;
            camera.position = new Vector3(box.bounds.center.x, camera.position.y, box.bounds.center.z);
            return Init.Instance.mainCamera.WorldToScreenPoint(box.bounds.center);
        }
    }
}
