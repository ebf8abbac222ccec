// Stand-in for TextMesh Pro's TMP_Text (outside Unity asset): only what the game's scripts call.
using System;
using UnityEngine;

namespace TMPro
{
    /// <summary>A text component: text, colour, alpha, font, size and alignment.</summary>
    public class TMP_Text : MonoBehaviour
    {
        // Average glyph advance as a fraction of the font size, used to estimate widths (no glyph metrics outside Unity).
        private const float AverageAdvance = 0.5f;

        private string mText = string.Empty;
        private Color mColor = Color.white;

        public string text
        {
            get => mText;
            set => mText = value ?? string.Empty;
        }

        public Color color
        {
            get => mColor;
            set => mColor = value;
        }

        public float alpha
        {
            get => mColor.a;
            set => mColor.a = value;
        }

        public float fontSize { get; set; } = 36f;

        public TMP_FontAsset font { get; set; }

        public TextAlignmentOptions alignment { get; set; } = TextAlignmentOptions.TopLeft;

        /// <summary>Estimated width of the longest line: characters times fontSize times an average glyph advance.</summary>
        public float preferredWidth
        {
            get
            {
                int longest = 0;
                foreach (string line in mText.Split(new[] { '\n' }, StringSplitOptions.None))
                {
                    longest = Math.Max(longest, line.Length);
                }
                return longest * fontSize * AverageAdvance;
            }
        }

        public void SetText(string value)
        {
            text = value;
        }
    }
}
