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
            var input = InputManager.Instance.GetComponent<Camera>();
            var main = Init.Instance.mainCamera;
            if (input != main)
            {
                // The camera FillSceneGaps added stays where the main camera is.
                input.transform.position = main.transform.position;
                input.transform.rotation = main.transform.rotation;
                input.orthographicSize = main.orthographicSize;
            }
            UnityEngine.Input.mousePosition = screenPoint;
            UnityEngine.Input.SetMouseButton(0, true);
            StartedGame.RunFrames(2);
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

        /// <summary>
        /// What the main scene holds in Unity but the host's scene (stubs/UnityPlayer/SceneSpec.cs) lacks yet,
        /// added only where missing (listed under INPUT in /tmp/scenegaps2.md): the world camera looking down on
        /// the ground, which InputManager casts its rays from (it sits on that camera in the scene:
        /// GetComponent&lt;Camera&gt;()), the base view's layer mask set in its inspector, and on each building's
        /// and obstacle's collider (box/intersection) its tag and its input handler (Dragger, Obsticle).
        /// </summary>
        public static void FillSceneGaps()
        {
            var input = InputManager.Instance;
            var main = Init.Instance.mainCamera;
            if (main.transform.forward.y > -0.99f)
            {
                main.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
            }
            if (input.GetComponent<Camera>() == null)
            {
                var camera = input.gameObject.AddComponent<Camera>();
                camera.enabled = false;
                camera.orthographic = main.orthographic;
            }
            foreach (var building in Object.FindObjectsOfType<PlayerBuildingObject>())
            {
                var box = building.transform.FindChild("box/intersection");
                if (box == null || box.GetComponent<InputDetector>() != null) continue;
                bool obstacle = building.name.Contains("Obsticle") || (building.Item != null && building.Item.IsObstacle());
                box.gameObject.tag = obstacle ? "obstacle" : "building";
                if (obstacle) box.gameObject.AddComponent<Obsticle>();
                else box.gameObject.AddComponent<Dragger>();
                if (input.baseViewLayerMask == 0) input.baseViewLayerMask = 1 << box.gameObject.layer;
            }
            StartedGame.RunFrames(1);
        }
    }
}
