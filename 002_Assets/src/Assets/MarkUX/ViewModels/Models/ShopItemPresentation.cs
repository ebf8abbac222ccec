/*
 * Plain data for one shop entry: sprite and cost icon, cost text and numeric value, lock state and
 * messages, amount, build time, description, sort index and display toggles. Only two defaults
 * differ from the zero values: SpriteAlpha starts at 0.9 and ShowCost at true. Every other flag
 * starts false, and every string and sprite starts null until it is filled in.
 */
namespace Assets.MarkUX.ViewModels.Models
{
    using System;

    using global::Jalberel.Shared.Enums;

    using UnityEngine;

    public class ShopItemPresentation
    {
        public Sprite Sprite;

        public Sprite CostIcon;

        public string Cost;

        public Color CostTextColor;

        public string Name;

        public GameObjectId Type;

        public bool Locked;

        public bool LockedBackground;

        public string LockedReason;

        public string LockedMessage;

        public string Amount;

        public string BuildTime;

        public string Description;

        public float SpriteAlpha = 0.9f;

        public bool ShowCost = true;

        public bool ShowDescription;

        public bool ShowAmount;

        public bool ShowBuildTime;

        public int CostValue;

        public bool IsNew;

        public int SortIndex;

        public bool ShowCostButton;

        public bool ShowDisabledCostButton;
    }
}
