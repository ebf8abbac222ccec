// Stand-in for MarkUX's basic views Region, Panel, Image, Label and Button (outside Unity asset): only what the game's scripts use.
using System;

namespace MarkUX.Views
{
    /// <summary>A plain area that holds and positions other views.</summary>
    public class Region : ContentView
    {
    }

    /// <summary>A scrollable area that holds other views.</summary>
    public class Panel : ContentView
    {
    }

    public class Image : View
    {
        public UnityEngine.Sprite Sprite;
    }

    public class Label : View
    {
        public string Text = string.Empty;
        public int FontSize = 18;

        /// <summary>With no width set, the label is as wide as its text (half the font size per character).</summary>
        public override float ActualWidth => Width != null ? base.ActualWidth : LongestLine() * FontSize * 0.5f;

        /// <summary>With no height set, the label is one font size per line of text.</summary>
        public override float ActualHeight => Height != null ? base.ActualHeight : LineCount() * FontSize;

        private int LongestLine()
        {
            int longest = 0;
            foreach (string line in (Text ?? string.Empty).Split('\n'))
            {
                longest = Math.Max(longest, line.Length);
            }
            return longest;
        }

        private int LineCount() => string.IsNullOrEmpty(Text) ? 0 : Text.Split('\n').Length;
    }

    public class Button : ContentView
    {
        public string Text;

        /// <summary>A disabled button still triggers Click when the code asks it to; the game checks Disabled itself.</summary>
        public bool Disabled;

        public ViewAction Click;
    }
}
