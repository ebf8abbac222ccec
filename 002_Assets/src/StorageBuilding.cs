/*
 * Base for buildings that hold a resource amount up to a level-dependent MaxStorage and show it as
 * bar sprites under a "graph" child. Load needs this order: SetupLevelSpecificValues sets
 * capacity, CreateBuildingBars fills the Bars array that subclasses allocate, RepositionBars
 * places the bars, and then the building color is set. The CurrentAmount setter clamps the value,
 * records the base total for oil, metal and food storages, and redraws the bars on larger changes.
 * BuildingUpgrade re-reads capacity, then refreshes bars, UI and bar positions.
 */
using System;
using Jalberel.Shared.Enums;
using static Jalberel.Shared.Globals;
using UnityEngine;

public class StorageBuilding : PlayerBuilding
{
    /// <summary>
    /// Read from the building catalog for the current level in SetupLevelSpecificValues.
    /// </summary>
    public float MaxStorage { get; protected set; }

    /// <summary>
    /// Allocated by subclasses before Load (Warehouse makes one); its length sets how many bar
    /// objects are created.
    /// </summary>
    protected tk2dSprite[] Bars;
    /// <summary>
    /// Number of fill steps the bar sprites represent, used in GetBarsGraphicsAmount.
    /// </summary>
    protected int NumBarLevels;
    private float _currentAmount;

    tk2dSpriteCollectionData _barAtlas;

    public virtual void Load()
    {
        SetupLevelSpecificValues();
        CreateBuildingBars();
        RepositionBars();
        BuildingObj.SetBuildingColor();
    }

    public float CurrentAmount
    {
        get { return _currentAmount; }

        set
        {
            OwnBase selectedBase = World.Instance.CurrentBase;

            // The base total is read before the new value is stored, so LastOil, LastMetal and
            // LastFood hold the total from before this change.
            float resourceTotal = selectedBase.GetResourceAmount(BuildingObj.Item.ObjectId);
            float previousAmount = _currentAmount;

            switch (BuildingObj.Item.ObjectId)
            {
                case GameObjectId.OilTank:
                    selectedBase.LastOil = resourceTotal;
                    break;
                case GameObjectId.Warehouse:
                    selectedBase.LastMetal = resourceTotal;
                    break;
                case GameObjectId.FoodSilo:
                    selectedBase.LastFood = resourceTotal;
                    break;
            }
            // Example: a value of 1200 with MaxStorage 1000 stores 1000.
            _currentAmount = Mathf.Clamp(value,0,MaxStorage);

            // Compared against the requested value, not the clamped one; a change under one unit,
            // such as 0.4, does not redraw.
            if (Math.Abs(previousAmount - value) >= 1f)
                UpdateBarsGraphic();
        }
    }

    public virtual void BuildingUpgrade()
    {
        SetupLevelSpecificValues();
        UpdateBarsGraphic();
        UpdateRelevantUi();
        RepositionBars();
    }

    public virtual void UpdateRelevantUi()
    {

    }

    public virtual void RepositionBars()
    {

    }

    public void CreateBuildingBars()
    {
        if (BuildingObj.Item.ObjectId == GameObjectId.Farm
            || BuildingObj.Item.ObjectId == GameObjectId.Warehouse
            || BuildingObj.Item.ObjectId == GameObjectId.Metalworks)
            _barAtlas = SpriteCollectionDictionary.Instance.SpriteCollection["farmbars"];
        else
            _barAtlas = SpriteCollectionDictionary.Instance.SpriteCollection["bars"];

        // Empty template on layer map2; each instantiated copy inherits the layer, and the
        // template is destroyed after the loop.
        GameObject mold = new GameObject();
        mold.layer = LayerMask.NameToLayer("map2");

        for (int i = 0; i < Bars.Length; i++)
        {
            GameObject obj = Instantiate(mold, Vector3.zero, Quaternion.Euler(new Vector3(90, 0, 0))) as GameObject;

            obj.transform.parent = transform.FindChild("graph");
            obj.name = "bar" + i;

            tk2dSprite sprite = obj.AddComponent<tk2dSprite>();

            sprite.Collection = _barAtlas;
            Bars[i] = sprite;
        }

        UpdateBarsGraphic();
        Destroy(mold);
    }

    public void UpdateBarsGraphic()
    {
        // At building level 0, all bars are hidden whatever the amount.
        if (BuildingObj.Item.CurrentLevel() == 0)
        {
            for (int i = 0; i < Bars.Length; i++)
                Bars[i].gameObject.SetActive(false);
            return;
        }

        int level = GetBarsGraphicsAmount();

        if (Bars != null)
        {
            if (level == 0)
            {
                for (int i = 0; i < Bars.Length; i++)
                    Bars[i].gameObject.SetActive(false);
            }
            else
            {
                // The sprite name is built from the ObjectId enum name, so level 7 uses
                // "<ObjectId>_bar_1_7", and every bar gets the same sprite.
                string levelString = BuildingObj.Item.ObjectId + "_bar_1_" + level;

                for (int i = 0; i < Bars.Length; i++)
                {
                    Bars[i].SetSprite(_barAtlas, levelString);
                    Bars[i].gameObject.SetActive(true);
                }
            }
        }

        // For Farm, the third bar stays hidden while it sits at local position zero; this indexes
        // Bars[2], so Farm needs at least three bars.
        if (BuildingObj.Item.ObjectId == GameObjectId.Farm)
        {
            if (Bars[2].transform.localPosition == Vector3.zero)
                Bars[2].gameObject.SetActive(false);
        }
    }

    protected virtual int GetBarsGraphicsAmount()
    {
        // Example: with 15 levels and 400 of 1000 stored, 15 × 0.4 gives level 6.
        int level = Mathf.RoundToInt(NumBarLevels * CurrentAmount / MaxStorage);

        if (level == 0)
        {
            // These three types never show an empty bar; a computed level of 0 is raised to 1.
            if (BuildingObj.Item.ObjectId == GameObjectId.OilPump
                || BuildingObj.Item.ObjectId == GameObjectId.OilTank
                || BuildingObj.Item.ObjectId == GameObjectId.FoodSilo)
                level = 1;
        }

        return level;
    }

    protected virtual void SetupLevelSpecificValues()
    {
        MaxStorage = GameObjects.Buildings[BuildingObj.Item.ObjectId].MaxStorageAtLevel(BuildingObj.Item.CurrentLevel());
    }
}
