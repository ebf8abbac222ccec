/*
 * Oil storage building with three fill bars over 50 levels, each placed at a fixed offset after
 * base.Load. When its contents change, it refreshes the oil amount and storage UI.
 */
using UnityEngine;

public class OilTank : StorageBuilding
{
    public static readonly Vector3[] BarPositions = new Vector3[] { new Vector3(1.72f, 1.78f, 0.1f), new Vector3(2.79f, 2.32f, 0.1f), new Vector3(3.87f, 2.85f, 0.1f), };
    public static readonly Vector3 BarScale = new Vector3(0.86f, 0.86f, 1f);

    public override void Load()
    {
        Bars = new tk2dSprite[3];
        NumBarLevels = 50;
        base.Load();

        // Pairs Bars[i] with BarPositions[i], which relies on both arrays holding three entries.
        for (int i = 0; i < Bars.Length; i++)
        {
            Bars[i].transform.localPosition = BarPositions[i];
            Bars[i].transform.localScale = BarScale;
        }
    }

    public override void UpdateRelevantUi()
    {
        UserObject.Instance.UserBaseUiValues.UpdateOilValueUi();
        UserObject.Instance.UserBaseUiValues.UpdateOilStorageUi();
    }
}
