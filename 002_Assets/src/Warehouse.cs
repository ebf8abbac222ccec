/*
 * Metal storage with a single bar of 15 fill levels. The bar is placed at a position chosen by
 * building level, and the metal amount and capacity UI is refreshed when BuildingUpgrade calls
 * UpdateRelevantUi.
 */
using UnityEngine;

public class Warehouse : StorageBuilding
{
    public static readonly Vector3 BarScale = new Vector3(1f, 1f, 1f);

    public override void Load()
    {
        // Allocated before base.Load, because CreateBuildingBars fills this array.
        Bars = new tk2dSprite[1];
        NumBarLevels = 15;

        base.Load();
    }

    public override void RepositionBars()
    {
        // Level n uses table entry n-1; level 0 is raised to entry 0.
        int index = BuildingObj.Item.CurrentLevel() - 1;
        if (index < 0)
            index = 0;

        Bars[0].transform.localPosition = _barPositions1[index];
        Bars[0].transform.localScale = BarScale;
    }

    public override void UpdateRelevantUi()
    {
        UserObject.Instance.UserBaseUiValues.UpdateMetalValueUi();
        UserObject.Instance.UserBaseUiValues.UpdateMetalStorageUi();
    }

    /// <summary>
    /// Bar positions by level: levels 1–3 share one position, and levels 4–10 share a slightly
    /// lower one.
    /// </summary>
    readonly Vector3[] _barPositions1 =
	{
        new Vector3(5f, 1.44f, -0.1f),
		new Vector3(5f, 1.44f, -0.1f),
        new Vector3(5f, 1.44f, -0.1f),
        new Vector3(4.93f, 1.25f, -0.1f),
        new Vector3(4.93f, 1.25f, -0.1f),
        new Vector3(4.93f, 1.25f, -0.1f),
        new Vector3(4.93f, 1.25f, -0.1f),
        new Vector3(4.93f, 1.25f, -0.1f),
        new Vector3(4.93f, 1.25f, -0.1f),
        new Vector3(4.93f, 1.25f, -0.1f),
	};
}
