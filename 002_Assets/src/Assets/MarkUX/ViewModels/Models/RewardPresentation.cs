/*
 * Plain data for one reward entry in the UI: item and background sprites, label, quantity and
 * collected flag.
 */
namespace Assets.MarkUX.ViewModels.Models
{
    using Sprite = UnityEngine.Sprite;

    public class RewardPresentation
    {
        public Sprite RewardItemSprite;

        public Sprite RewardBackgroundSprite;

        public string Text;

        public int Quantity;

        public bool IsCollected;
    }
}
