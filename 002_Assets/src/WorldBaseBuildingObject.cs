/*
 * Shows one world object from a ClientWorldObject as either an obstacle or a building. Awake
 * caches child sprites, the damage particle and three bar sprites by path. ShowBuilding stores the
 * item, places the object from the item's minimum grid corner, builds the matching graphics,
 * activates the object and then sets its level-dependent bars. HideBuilding only deactivates the
 * object, so the same instance can be shown again with another item.
 */
using UnityEngine;
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;
using System.Linq;
using Jalberel.Shared.Models.Util;

public class WorldBaseBuildingObject : GraphicalBaseObject
{
    /// <summary>
    /// ShowBars(string, Vector3[]) indexes these three slots by position index, so a positions
    /// array may hold at most three entries.
    /// </summary>
    private tk2dSprite[] _bars = new tk2dSprite[3];

    private void Awake()
    {
        // Each named child must exist, or FindChild yields null and GetComponent fails with a null
        // reference.
        GraphSprite = transform.FindChild("graph").GetComponent<tk2dSprite>();
        GridSprite = transform.FindChild("grid").GetComponent<tk2dSprite>();
        UpgradeSprite = transform.FindChild("upgrade").GetComponent<tk2dSprite>();
        DamageParticle = transform.FindChild("damage").GetComponent<ParticleSystem>();
        _bars[0] = transform.FindChild("graph/bar0").GetComponent<tk2dSprite>();
        _bars[1] = transform.FindChild("graph/bar1").GetComponent<tk2dSprite>();
        _bars[2] = transform.FindChild("graph/bar2").GetComponent<tk2dSprite>();
    }

    public void HideBuilding()
    {
        gameObject.SetActive(false);
    }

    public void ShowBuilding(ClientWorldObject buildingItem)
    {
        // initialize building with item properties
        Item = buildingItem;

        // set building position
        PositionBuilding();

        // create building graphics
        if (Item.IsObstacle())
        {
            CreateObstacle();
        }
        else
        {
            CreateBuilding();
            // The building counts as under construction while AvailableFrom is later than the
            // server time, e.g. AvailableFrom 1000 against TimeStamp 900 gives true.
            var buildingConstructing = buildingItem.AvailableFrom > Server.TimeStamp;
            UpdateBuildingGraphics(buildingConstructing);

            // set object position (must do after create building !!!)
            CompensateHeightPositionForPivot();
        }

        // activate building
        gameObject.SetActive(true);

        // show bars
        ShowBars();
    }

    private void PositionBuilding()
    {
        // grid number (xmin, ymin, and not x,y) !!!
        var gridNum = new Point(Item.Xmin(), Item.Ymin());

        // world position
        var worldPos = Map.GridToWorldPos(gridNum);

        // set world position
        gameObject.transform.position = worldPos;

        // compensate y position for obstacle creation (the grid is actually placed twice over the same area, although it is rendered only once)
        GridPlacer.Instance.FixYpositionForBuilding(Item, transform);
    }

    private void CreateObstacle()
    {
        // disable animation
        var animation = GraphSprite.gameObject.GetComponent<tk2dSpriteAnimator>();
        if (animation != null)
        {
            // Stopped so a running animation does not replace the obstacle sprite set below.
            animation.Stop();    
        }
       
        // sprite name is object id
        GraphSprite.SetSprite(SpriteCollectionDictionary.Instance.SpriteCollection["obstacles"], ((int)Item.ObjectId).ToString());

        // normal color
        GraphSprite.color = Color.white;

        // disable other graphics
        GridSprite.gameObject.SetActive(false);
        UpgradeSprite.gameObject.SetActive(false);
        DamageParticle.gameObject.SetActive(false);

        // apply scale
        GraphSprite.transform.localScale = SpriteScale;

        // Runs after the sprite and scale are set, because the offset uses the current sprite
        // bounds.
        CompensateHeightPositionForObstaclePivot();

        // TUTORIAL
        if (Assets.Tutorial.Scripts.TutorialManager.Instance.InTutorial)
        {
            // In the tutorial, the obstacle joins the world objects of the first base interaction
            // whose base id matches the item. If nothing matches, the method returns and the
            // mock-base hiding is skipped.
            var list = BaseInteractionPool.BaseInteractions.Where(x => x.TheBase.Id == Item.BaseId).ToList();
            if (!list.Any())
            {
                return;
            }
            list.First().TheBase.WorldObjects.Add(Item);
            Assets.Tutorial.Scripts.TutorialInstanceMain.Instance.HideBuildingsAtMockBase(null);
        }
    }

    private void CompensateHeightPositionForObstaclePivot()
    {
        // The offset is the untrimmed sprite height times the pivot factor, along z. For example,
        // height 2 and factor 0.25 lowers local z by 0.5.
        var pivotDisplacement = new Vector3(0, 0, (GraphSprite.GetUntrimmedBounds().size.y * Item.PivotHeightFactor()));
        transform.localPosition -= pivotDisplacement;
    }

    private void ShowBars()
    {
        // All bars are hidden first, so a reused object keeps no bars from its previous item.
        _bars[0].gameObject.SetActive(false);
        _bars[1].gameObject.SetActive(false);
        _bars[2].gameObject.SetActive(false);

        // Items below level 1 show no bars, and object ids outside these three cases also keep
        // them hidden.
        if (Item.CurrentLevel() < 1)
        {
            return;
        }

        switch (Item.ObjectId)
        {
            case GameObjectId.OilPump:
                ShowBars("bar_empty_pump", OilPump.BarPositions);
                break;
            case GameObjectId.OilTank:
                ShowBars("bar_empty_tank", OilTank.BarPositions);
                break;
            case GameObjectId.FoodSilo:
                ShowBars("bar_empty_silo", FoodSilo.BarPositions);
                break;
        }
    }

    private void ShowBars(string spriteName, Vector3[] positions)
    {
        for (int i = 0; i < positions.Length; i++)
        {
            _bars[i].gameObject.SetActive(true);
            // The name is looked up in whatever sprite collection the bar already uses.
            _bars[i].SetSprite(spriteName);
            _bars[i].transform.localPosition = positions[i];
        }
    }
}
