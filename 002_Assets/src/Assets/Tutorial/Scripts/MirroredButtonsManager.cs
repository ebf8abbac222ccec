using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Tutorial.Scripts
{
    /// <summary>
    /// Makes and clears the tappable copies laid over buttons and objects while the rest of the
    /// input is blocked.
    /// </summary>
    public static class MirroredButtonsManager
    {
        /// <summary>
        /// In creation order, so the last entry is the newest button.
        /// </summary>
        public static List<MirroredButton> MirroredButtons = new List<MirroredButton>();

        public static MirroredButton CreateMirroredButton(MirroredButtonSettings settings)
        {
            var buttonObject = new GameObject("MirroredButton", typeof(RectTransform));
            buttonObject.transform.SetParent(TutorialManager.Instance.TutorialCanvasRoot, false);

            // Fully transparent, but still a raycast target so the tap is received.
            var image = buttonObject.AddComponent<Image>();
            image.color = new Color(1f, 1f, 1f, 0f);
            image.raycastTarget = true;

            var mirroredButton = buttonObject.AddComponent<MirroredButton>();
            mirroredButton.Initialize(settings);

            MirroredButtons.Add(mirroredButton);

            return mirroredButton;
        }

        public static void ClearMirroredButtons()
        {
            foreach (var mirroredButton in MirroredButtons)
            {
                if (mirroredButton != null)
                {
                    Object.Destroy(mirroredButton.gameObject);
                }
            }

            MirroredButtons.Clear();
        }
    }
}
