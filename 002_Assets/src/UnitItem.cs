/*
 * Binds a ClientWorldObject to a unit icon and shows its count and sprite. Each setup variant
 * finds the count label and image; SetupSmall adds the timer label and fill, which UpdateTime
 * needs, and SetupLarge adds the cost icon, lock and info object.
 */
using Jalberel.Shared.Models.Dto;
using Jalberel.Shared.Models.Shared;
using UnityEngine;
using Jalberel.Shared.Enums;

public class UnitItem : MonoBehaviour
{
    public ClientWorldObject Data;
    [HideInInspector]
    public GameObject unitInfo;
    [HideInInspector]
    public TMPro.TextMeshPro count;
    [HideInInspector]
    public TMPro.TextMeshPro time;
    [HideInInspector]
    public UISprite img;
    [HideInInspector]
    public Visibility costIcon;
    [HideInInspector]
    public Visibility locked;
    [HideInInspector]
    public UISprite fill;

    /// <summary>
    /// Recomputed from Data on every read, so CanAfford always checks the unit's current costs.
    /// </summary>
    public SharedResource[] Cost
    {
        get { return Data.GetCostsForUnit(); }
    }

    public bool CanAfford()
    {
        return World.Instance.CurrentBase.CanAfford(Cost);
    }

    /// <summary>
    /// The setter writes to the count label, so a setup method must have run first.
    /// </summary>
    public int Amount
    {
        get { return Data.Count; }
        set
        {
            Data.Count = value;
            count.text = value.ToString();
        }
    }

    /// <summary>
    /// The new object carries only the id and count, with no timing values for UpdateTime.
    /// </summary>
    public void SetupCommandCenter(System.Collections.Generic.KeyValuePair<GameObjectId, int> unit)
    {
        Data = new Jalberel.Shared.Models.Dto.ClientWorldObject
        {
            ObjectId = unit.Key,
            Count = unit.Value
        };

        Setup();
    }

    public void SetupSmall(ClientWorldObject unitData)
    {
        Data = unitData;
        time = transform.FindChild("timer/bg/Label").GetComponent<TMPro.TextMeshPro>();
        fill = transform.FindChild("timer/fill").GetComponent<UISprite>();
        Setup();
    }

    public void SetupLarge(ClientWorldObject unitData)
    {
        Data = unitData;
        costIcon = transform.FindChild("costIcon").GetComponent<Visibility>();
        locked = transform.FindChild("lock").GetComponent<Visibility>();
        unitInfo = transform.FindChild("unitInfo").gameObject;
        Setup();
    }

    void Setup()
    {
        count = transform.FindChild("count").GetComponent<TMPro.TextMeshPro>();
        count.sortingOrder = 20;
        img = transform.FindChild("char").GetComponent<UISprite>();
        // The sprite name is the numeric value of ObjectId, so id 12 selects sprite "12".
        img.spriteName = ((int)Data.ObjectId).ToString();
    }

    public void hide()
    {
        gameObject.SetActive(false);
    }

    public void show()
    {
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Progress is elapsed over total time: start 1000, available 1100 and now 1050 give 0.5 and 50
    /// seconds remaining; past AvailableFrom the value is not clamped.
    /// </summary>
    public void UpdateTime()
    {
        float elapsed = Server.TimeStamp - Data.StartTime;
        float progress = elapsed / (Data.AvailableFrom - Data.StartTime);
        fill.fillAmount = progress;
        time.text = FormatTime.format1(Data.AvailableFrom - Server.TimeStamp);
    }

    /// <summary>
    /// Moving AvailableFrom to the current server time makes the next UpdateTime show full progress
    /// and zero remaining.
    /// </summary>
    public void speedup()
    {
        Data.AvailableFrom = Server.TimeStamp;
    }
}
