/*
 * Extends a shared exploration task with the state its map pin and detail view need: pin sprites
 * and image reference, margin offsets, colours, formatted times, title and type text, reward
 * entries and the task button. IsCompleted is computed on every read from the server clock, so it
 * can change without any field being set. PinImage starts as a new Sprite, not null.
 */
namespace Assets.MarkUX.ViewModels.Models
{     
    using System.Collections.Generic;

    using global::Jalberel.Shared.Models.Shared;

    using global::MarkUX;
    using global::MarkUX.Views;

    using UnityEngine;

    public class ExplorationTaskPresentation : SharedExplorationTask
    {
        public string DescriptionString;
        public bool IsSelected;
        public bool IsVisible;
        public Sprite NormalPinSprite;
        public Sprite PinImage = new Sprite();
        public global::MarkUX.Views.Image PinImageReference;
        public Margin PinOffset;
        public Margin PinOutlineOffset;
        public Margin PinTimeOffset;
        public List<RewardPresentation> RewardsPresentation;
        public Button TaskButton;

        public Color TimeFontColor;
        public Color CompletedOutlineColor;
        
        public string TaskFormattedTime;
        public string TaskFormattedTimeLeft;
        public string TitleString;
        public string TypeString;
        public bool IsCompletedMarkup;
        public bool IsExploring;

        public ExplorationTaskPresentation()
        {

        }

        public bool IsCompleted
        {
            get
            {
                // True only after the task has been started (StartTime above 0) and AvailableFrom
                // is not later than the server time; a StartTime of 0 always gives false.
                return AvailableFrom <= Server.TimeStamp && StartTime > 0;
            }
        }
    }
}
