/*
 * Shows how many resources the vault protects at the building's current level. Unlike the other
 * text rows, it formats with a single argument. During an upgrade preview the gain is appended to
 * that same argument as " (+n)".
 */
using Jalberel.Shared.Handlers;
using Jalberel.Shared.Models.Dto;
using Jalberel.Shared.Services;
using UnityEngine;

namespace Assets.Script.UI.InfoBars
{
    public class VaultBar : InfoText
    {
        public VaultBar(string path) : base(path) {}

        public override void SetValues(ClientWorldObject building, bool isUpgrade)
        {
            var gameBalance = ServiceLocator<IGameBalanceHandler>.Service;
            var protectedResourcesByVault = gameBalance.ProtectedResourcesByVault(building.CurrentLevel());
            string text = string.Format(LanguageManager.getText(2947), Mathf.RoundToInt(protectedResourcesByVault));

            if (isUpgrade)
            {
                var protectedResoursesByVaultNextLevel = gameBalance.ProtectedResourcesByVault(building.CurrentLevel() + 1);

                // Example: 1000 now and 1500 next gives the argument "1000 (+500)".
                text = string.Format(LanguageManager.getText(2947), Mathf.RoundToInt(protectedResourcesByVault) + " (+" + Mathf.RoundToInt(protectedResoursesByVaultNextLevel - protectedResourcesByVault) + ")");
            }

            SetText(text);
        }
    }
}
