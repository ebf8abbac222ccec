/*
 * Money-producing building that stores into the Warehouse. It uses one bar with 15 fill levels.
 * After base.Load it starts three repeating timers: resources every 5 s, bar graphics every 60 s,
 * and icon status every second.
 */
using Jalberel.Shared.Enums;
using UnityEngine;

public class Metalworks : ResourceProductionBuilding
{
    public static readonly Vector3 BarScale = new Vector3(1f, 1f, 1f);

    /// <summary>
    /// Ten entries, indexed by level - 1, all holding the same position.
    /// </summary>
    private readonly Vector3[] _barPositions1 = { new Vector3(4.15f, 1.35f, -0.1f), new Vector3(4.15f, 1.35f, -0.1f), new Vector3(4.15f, 1.35f, -0.1f), new Vector3(4.15f, 1.35f, -0.1f), new Vector3(4.15f, 1.35f, -0.1f), new Vector3(4.15f, 1.35f, -0.1f), new Vector3(4.15f, 1.35f, -0.1f), new Vector3(4.15f, 1.35f, -0.1f), new Vector3(4.15f, 1.35f, -0.1f), new Vector3(4.15f, 1.35f, -0.1f) };
    
    public override void Load()
    {
        MyStorageBuilding = GameObjectId.Warehouse;
        CollectIconFullName = "collectMoneyFull";
        CollectIconName = "collectMoney";
        CollectSuccessAudioClip = "money_collect";
        CollectFailAudioClip = "money_countup_1";
        NumBarLevels = 15;
        Bars = new tk2dSprite[1];
        base.Load();

        // Method names are resolved as strings, so renaming them breaks these timers without an
        // error.
        InvokeRepeating("IncreaseResource", 0, 5);
        InvokeRepeating("DoUpdateBarsGraphic", 0.5f, 60);
        InvokeRepeating("UpdateIconDisplayStatus", 1, 1);

        ErrorStringIds = new int[] { 208, 207, 187 };
    }

    public override void RepositionBars()
    {
        // Level 0 is clamped to index 0, the same as level 1.
        var level = BuildingObj.Item.CurrentLevel() - 1;
        if (level < 0) level = 0;

        Bars[0].transform.localPosition = _barPositions1[level];
        Bars[0].transform.localScale = BarScale;
    }
}
