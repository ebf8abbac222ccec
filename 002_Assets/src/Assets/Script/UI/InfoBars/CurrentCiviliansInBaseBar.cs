/*
 * Shows how many civilians the active base currently holds, as localized text. The building passed
 * in and the upgrade flag are not used.
 */
using Jalberel.Shared.Models.Dto;
using UnityEngine;

namespace Assets.Script.UI.InfoBars
{
    public class CurrentCiviliansInBaseBar : InfoText
    {
        public CurrentCiviliansInBaseBar(string path) : base(path) {}

        public override void SetValues(ClientWorldObject building, bool isUpgrade)
        {
            var amount = World.Instance.CurrentBase.Civilians.Count;
            string text = string.Format(LanguageManager.getText(2945), Mathf.RoundToInt(amount), string.Empty);

            SetText(text);
        }
    }
}
