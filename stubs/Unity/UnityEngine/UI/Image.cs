// Stand-in for UnityEngine.UI.Image (Unity UI): sprite, fill and image type values.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        public enum Type
        {
            Simple = 0,
            Sliced = 1,
            Tiled = 2,
            Filled = 3
        }

        private float m_FillAmount = 1f;

        public Sprite sprite { get; set; }
        /// <summary>
        /// Unity keeps the override apart from sprite, but here setting it replaces sprite itself.
        /// </summary>
        public Sprite overrideSprite { get => sprite; set => sprite = value; }
        public Type type { get; set; }
        public bool preserveAspect { get; set; }
        public bool fillClockwise { get; set; } = true;

        public float fillAmount
        {
            get => m_FillAmount;
            set => m_FillAmount = Mathf.Clamp01(value);
        }

        public void SetNativeSize()
        {
            if ((object)sprite != null && rectTransform != null) rectTransform.sizeDelta = sprite.rect.size;
        }
    }
}
