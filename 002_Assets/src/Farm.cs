/*
 * Food production building that stores into the FoodSilo. Load builds per-level position tables
 * for three progress bars, sets the collect icons and sounds, and then starts three repeating
 * timers. RepositionBars places each bar using the table entry for the building's current level.
 */
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;
using UnityEngine;

public class Farm : ResourceProductionBuilding
{
    private Vector3[] _barPositions1;
    private Vector3[] _barPositions2;
    private Vector3[] _barPositions3;

    public override void Load()
    {
        // Fills the position tables before base.Load, so they exist whenever RepositionBars is
        // called.
        SetupBarPositions();

        MyStorageBuilding = GameObjectId.FoodSilo;
        CollectIconFullName = "collectFoodFull";
        CollectIconName = "collectFood";
        CollectSuccessAudioClip = "farm_collect";
        CollectFailAudioClip = "exp_countup_1";
        NumBarLevels = 4;
        // Three slots, one for each position table used by RepositionBars.
        Bars = new tk2dSprite[3];
        base.Load();

        // Unity resolves these methods by name string, so renaming a method silently stops its
        // timer. Resources grow at once and then every ProductionBuildingUpdateTimer seconds; bars
        // redraw after 0.5 s and then every 60 s; the icon status is checked every second.
        InvokeRepeating("IncreaseResource", 0, ClientSettings.ProductionBuildingUpdateTimer);
        InvokeRepeating("DoUpdateBarsGraphic", 0.5f, 60);
        InvokeRepeating("UpdateIconDisplayStatus", 1, 1);

        ErrorStringIds = new int[] { 177, 176, 187 };
    }

    /// <summary>
    /// Each table holds ten entries, where index = level - 1, covering levels 1 to 10.
    /// </summary>
    private void SetupBarPositions()
    {
        _barPositions1 = new Vector3[10];
        _barPositions2 = new Vector3[10];
        _barPositions3 = new Vector3[10];

        _barPositions1[0] = new Vector3(2.95f, 0.36f, -0.1f);
        _barPositions1[1] = new Vector3(2.95f, 0.36f, -0.1f);
        _barPositions1[2] = new Vector3(2.95f, 0.36f, -0.1f);
        _barPositions1[3] = new Vector3(2.95f, 0.36f, -0.1f);
        _barPositions1[4] = new Vector3(2.95f, 0.36f, -0.1f);
        _barPositions1[5] = new Vector3(2.95f, 0.2f, -0.1f);
        _barPositions1[6] = new Vector3(2.95f, 2.15f, -0.1f);
        _barPositions1[7] = new Vector3(2.95f, 2.15f, -0.1f);
        _barPositions1[8] = new Vector3(2.8f, 1.9f, -0.1f);
        _barPositions1[9] = new Vector3(2.8f, 1.9f, -0.1f);

        _barPositions2[0] = new Vector3(4.6f, 1.2f, -0.1f);
        _barPositions2[1] = new Vector3(4.6f, 1.2f, -0.1f);
        _barPositions2[2] = new Vector3(4.6f, 1.2f, -0.1f);
        _barPositions2[3] = new Vector3(4.6f, 1.2f, -0.1f);
        _barPositions2[4] = new Vector3(4.6f, 1.2f, -0.1f);
        _barPositions2[5] = new Vector3(1.25f, 2.47f, -0.1f);
        _barPositions2[6] = new Vector3(1.84f, 2.75f, -0.1f);
        _barPositions2[7] = new Vector3(1.04f, 2.75f, -0.1f);
        _barPositions2[8] = new Vector3(2.8f, 5.1f, -0.1f);
        _barPositions2[9] = new Vector3(1.04f, 4.2f, -0.1f);

        _barPositions3[0] = Vector3.zero;
        _barPositions3[1] = Vector3.zero;
        _barPositions3[2] = Vector3.zero;
        _barPositions3[3] = new Vector3(1.55f, 3.3f, -0.1f);
        _barPositions3[4] = Vector3.zero;
        _barPositions3[5] = new Vector3(4.65f, 2.8f, -0.1f);
        _barPositions3[6] = new Vector3(4.45f, 3.1f, -0.1f);
        _barPositions3[7] = Vector3.zero;
        _barPositions3[8] = new Vector3(4.45f, 4.6f, -0.1f);
        _barPositions3[9] = new Vector3(4.45f, 4.6f, -0.1f);
    }

    public override void RepositionBars()
    {
        // Level 0 is clamped to index 0. For example, level 6 reads index 5, which puts the first
        // bar at (2.95, 0.2, -0.1).
        var level = BuildingObj.Item.CurrentLevel() - 1;
        if (level < 0) level = 0;
                
        Bars[0].transform.localPosition = _barPositions1[level];
        Bars[1].transform.localPosition = _barPositions2[level];
        Bars[2].transform.localPosition = _barPositions3[level];

        // All three bars are shrunk to 80% on x and y.
        Bars[0].transform.localScale = new Vector3(0.8f, 0.8f, 1.0f);
        Bars[1].transform.localScale = new Vector3(0.8f, 0.8f, 1.0f);
        Bars[2].transform.localScale = new Vector3(0.8f, 0.8f, 1.0f);
    }
}
