/*
 * Loads every Sprite under the Resources folder "unit" once, on first use, and returns the first
 * whose texture name matches, or null.
 */
using System.Linq;
using UnityEngine;

/// <summary>
/// Prepare atlas for in game notifications.
/// </summary>
public class TroopMovementNotificationSprites
{
    private static readonly Sprite[] Unit;

    static TroopMovementNotificationSprites()
    {
        Unit = Resources.LoadAll<Sprite>(@"unit");
    }

    public static Sprite GetImageUnit(string file)
    {
        return Unit.FirstOrDefault(s => s.texture.name == file);
    }
}
