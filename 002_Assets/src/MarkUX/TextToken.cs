/*
 * Plain data for one text token: its kind, an embedded view, its font size and its color.
 */
namespace MarkUX
{
    using UnityEngine;

    public class TextToken
    {
        public TextTokenType TextTokenType;
        public View EmbeddedView;
        public int FontSize;
        public Color FontColor;
    }
}
