/*
 * Updates the user's XP, gold and mutagen and pushes each change to the UI. Gold changes are also
 * reported to analytics.
 */
using Jalberel.Shared;
using Jalberel.Shared.Handlers;
using Jalberel.Shared.Models.Dto;
using UnityEngine;

public static class ClientMyUserExtension
{
    public static void SetXp(this ClientMyUser myUser, int xp)
    {
        if (xp >= 0)
        {
            // ExpNext and ExpFrom are computed from the old Xp, because Xp is assigned only
            // afterwards. Moving that assignment earlier would stop level changes from being
            // detected. Negative xp skips the UI checks but is still stored.
            if (xp >= myUser.ExpNext())
            {
                UiUser.Instance.LevelUp();
            }
            else if (xp < myUser.ExpFrom())
            {
                UiUser.Instance.LevelDown();
            }
        }

        myUser.Xp = xp;
    }

    public static void ModifyGold(this ClientMyUser myUser, int gold, GoldChangeSource changeSource)
    {
        myUser.Gold += gold;
        UserObject.Instance.UpdateGold(myUser.Gold);
        // Every change is sent as a Sink with the absolute amount, so a change of -50 is reported
        // as 50.
        AnalyticsManager.SendResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Sink, Mathf.Abs(gold), changeSource.ToString());
    }

    public static void SetMutagen(this ClientMyUser myUser, int mutagen)
    {
        // Negative values are clamped to zero before reaching the UI or the model.
        mutagen = Mathf.Max(0, mutagen);
        UserObject.Instance.UpdateMutagen(mutagen);
        myUser.Mutagen = mutagen;
    }
}
