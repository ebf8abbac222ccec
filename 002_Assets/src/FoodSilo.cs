/*
 * Food storage building with one fill bar over 50 levels, placed at a fixed offset after
 * base.Load. When it changes, it refreshes the food amount and storage UI.
 */
using Jalberel.Shared.Enums;
using UnityEngine;

public class FoodSilo : StorageBuilding
{
    public static readonly Vector3[] BarPositions = new Vector3[] { new Vector3(4.93f, 1.82f, 0.1f) };
    public static readonly Vector3 BarScale = new Vector3(1f, 1f, 1f);

    public override void Load()
    {
        Bars = new tk2dSprite[1];
        NumBarLevels = 50;
        base.Load();

        // Placed after base.Load, which fills the Bars slot allocated above.
        Bars[0].transform.localPosition = BarPositions[0];
        Bars[0].transform.localScale = BarScale;
    }

    public override void UpdateRelevantUi()
    {
        UserObject.Instance.UserBaseUiValues.UpdateFoodValueUi();
        UserObject.Instance.UserBaseUiValues.UpdateFoodStorageUi();
    }
}
