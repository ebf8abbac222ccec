// Stand-in for UnityEngine.UI.Text (Unity UI): the text and font values; preferred sizes are estimated from the text.
using System;

namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        public string text { get; set; } = string.Empty;
        public Font font { get; set; }
        public int fontSize { get; set; } = 14;
        public FontStyle fontStyle { get; set; }
        public TextAnchor alignment { get; set; }
        public float lineSpacing { get; set; } = 1f;
        public bool supportRichText { get; set; } = true;
        public bool resizeTextForBestFit { get; set; }

        /// <summary>Estimated width of the longest line: half the font size per character.</summary>
        public float preferredWidth
        {
            get
            {
                int longest = 0;
                foreach (string line in (text ?? string.Empty).Split('\n'))
                {
                    longest = Math.Max(longest, line.Length);
                }
                return longest * fontSize * 0.5f;
            }
        }

        /// <summary>Estimated height: the lines after wrapping to the rect's width, times the line height.</summary>
        public float preferredHeight
        {
            get
            {
                float width = rectTransform != null ? rectTransform.rect.width : 0f;
                float charWidth = fontSize * 0.5f;
                int perLine = width > charWidth ? (int)(width / charWidth) : int.MaxValue;
                int lines = 0;
                foreach (string line in (text ?? string.Empty).Split('\n'))
                {
                    lines += Math.Max(1, (line.Length + perLine - 1) / Math.Max(1, perLine));
                }
                return lines * fontSize * lineSpacing * 1.15f;
            }
        }
    }
}
