// Stand-in for Unity's immediate-mode GUI (Unity engine): GUI.Label, GUIStyle, GUIStyleState, TextAnchor, FontStyle.
// Nothing is drawn; GUI.Label keeps the last text shown.
namespace UnityEngine
{
    public static class GUI
    {
        /// <summary>The text of the last GUI.Label call (nothing is drawn).</summary>
        public static string lastLabel { get; private set; }

        public static void Label(Rect position, string text) => lastLabel = text;

        internal static void Reset() => lastLabel = null;

        public static void Label(Rect position, string text, GUIStyle style) => lastLabel = text;
    }

    public class GUIStyle
    {
        public TextAnchor alignment { get; set; }
        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }
        public Font font { get; set; }
        public bool wordWrap { get; set; }
        public GUIStyleState normal { get; set; } = new GUIStyleState();
    }

    public class GUIStyleState
    {
        public Color textColor { get; set; } = Color.black;
        public Texture2D background { get; set; }
    }

    public enum TextAnchor
    {
        UpperLeft = 0,
        UpperCenter = 1,
        UpperRight = 2,
        MiddleLeft = 3,
        MiddleCenter = 4,
        MiddleRight = 5,
        LowerLeft = 6,
        LowerCenter = 7,
        LowerRight = 8
    }

    public enum FontStyle
    {
        Normal = 0,
        Bold = 1,
        Italic = 2,
        BoldAndItalic = 3
    }
}
