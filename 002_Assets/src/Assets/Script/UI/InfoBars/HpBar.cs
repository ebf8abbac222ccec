/*
 * Shows hitpoints as text only, since it derives from the text-only template. Buildings get their
 * level's maximum from the game-balance handler with modifiers, plus the next level's gain when an
 * upgrade is previewed. Units show their catalogue hitpoints with an empty gain.
 */
using Jalberel.Shared;
using Jalberel.Shared.Enums;
using Jalberel.Shared.Handlers;
using Jalberel.Shared.Handlers.Modifiers;
using Jalberel.Shared.Models.Dto;
using Jalberel.Shared.Services;
using UnityEngine;

namespace Assets.Script.UI.InfoBars
{
    public class HpBar : InfoText
    {
        public HpBar(string path) : base(path) {}

        public override void SetValues(ClientWorldObject building, bool isUpgrade)
        {
            var gameBalanceService = ServiceLocator<IGameBalanceHandler>.Service;
            var modifierHandler = ServiceLocator<IModifierHandler>.Service;
            // The label is fetched once and shared by both formats, so the current and upgrade
            // lines use the same pattern.
            string label = LanguageManager.getText(88);

            float maximumHitpoints = gameBalanceService.GetBuildingHitpoints(building.ObjectId, building.CurrentLevel(), modifierHandler).ResultValue;
            string text = string.Format(label, Mathf.RoundToInt(maximumHitpoints), string.Empty);
            if (isUpgrade)
            {
                float maximumHitpointsNextLevel =
                    gameBalanceService.GetBuildingHitpoints(building.ObjectId, building.CurrentLevel() + 1, modifierHandler)
                        .ResultValue;
                // Example: 1000 now and 1250.4 at the next level gives "(+250)".
                text = string.Format(label, Mathf.RoundToInt(maximumHitpoints), "(+" + Mathf.RoundToInt(maximumHitpointsNextLevel - maximumHitpoints) + ")");
            }

            SetText(text);
        }

        public override void SetValues(GameObjectId unitId)
        {
            var unit = Globals.GameObjects.Units[unitId];

            string label = LanguageManager.getText(88);

            // Catalogue hitpoints are rounded to the nearest int. The empty second argument leaves
            // the gain placeholder blank.
            var h = Mathf.RoundToInt(unit.Hitpoints);
            string text = string.Format(label, h, string.Empty);

            SetText(text);
        }
    }
}
