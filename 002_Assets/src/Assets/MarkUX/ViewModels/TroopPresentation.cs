/*
 * Plain data for displaying one troop: amount text, sprite and tint.
 */
namespace Assets.MarkUX.ViewModels
{
    using UnityEngine;

    public class TroopPresentation
    {
        public string Amount;
        public Sprite Image;
        public Color Color;
    }
}
