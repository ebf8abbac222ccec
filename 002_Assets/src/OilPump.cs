/*
 * Oil production building with two fill bars over 50 levels. The bars keep fixed positions at
 * every level because they are placed once in Load. Resources grow every 5 s, bars redraw every 60
 * s, and the icon status is checked every second.
 */
using Jalberel.Shared.Enums;
using UnityEngine;

public class OilPump : ResourceProductionBuilding
{
    public static readonly Vector3[] BarPositions = new Vector3[] { new Vector3(4.63f, 1.86f, 0.1f), new Vector3(5.46f, 2.28f, 0.1f) };
    public static readonly Vector3 BarScale = new Vector3(0.86f, 0.86f, 1f);

    public override void Load()
    {
        // Oil pumps store into oil tanks, listed by the OilTank id.
        MyStorageBuilding = GameObjectId.OilTank;
        CollectIconFullName = "collectOilFull";
        CollectIconName = "collectOil";
        CollectSuccessAudioClip = "oil_collect";
        CollectFailAudioClip = "oil_countup_2";
        NumBarLevels = 50;
        Bars = new tk2dSprite[2];
        base.Load();

        // Pairs Bars[i] with BarPositions[i], which relies on both arrays holding two entries.
        for (int i = 0; i < Bars.Length; i++)
        {
            Bars[i].transform.localPosition = BarPositions[i];
            Bars[i].transform.localScale = BarScale;
        }

        InvokeRepeating("IncreaseResource", 0, 5);
        InvokeRepeating("DoUpdateBarsGraphic", 0.5f, 60);
        InvokeRepeating("UpdateIconDisplayStatus", 1, 1);

        ErrorStringIds = new int[] { 189, 188, 187 };
    }
}
