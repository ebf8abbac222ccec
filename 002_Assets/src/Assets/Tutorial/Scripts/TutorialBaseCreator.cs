/*
 * Builds a prefilled tutorial base next to the player's own base and spawns it into the scene.
 * InitLargeBase copies the player base's bounds shifted by a fixed offset and adds the new base to
 * the user's base list. It then fills the base with 49 world objects described by three parallel
 * arrays, sizes each one from the shared building or obstacle tables and spawns their scene
 * objects. It publishes the result as TutorialInstanceMain.LargeBase before looking up oil pumps
 * through it, moves the camera there, and one second later calls FinishLoad to report that
 * tutorial setup is complete. Two click handlers each advance the tutorial sequence once and then
 * remove themselves.
 */
using System.Collections.Generic;
using Jalberel.Shared;
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;
using Jalberel.Shared.Models.Util;
using UnityEngine;


namespace Assets.Tutorial.Scripts
{
    /// <summary>
    /// Derives from MonoBehaviour so that Invoke can schedule FinishLoad; it keeps no fields of its
    /// own.
    /// </summary>
    public class TutorialBaseCreator : MonoBehaviour
    {
        /// <summary>
        /// Expects playerBase to have its bounds filled in. The tutorial base takes over its Id and
        /// UserId, so both bases carry the same Id, and every spawned object gets playerBase.Id as
        /// its BaseId.
        /// </summary>
        public void InitLargeBase(OwnBase playerBase)
        {
            
            // Shifts every corner by 1000 tiles in X and 200 in Y. A player base centred at (50,
            // 60) gives a tutorial base centred at (1050, 260), and Min and Max move by the same
            // amounts, so the size is unchanged.
            Vector2 offset = new Vector2(1000,200);
            var tutorialBase = new OwnBase
            {
                Name = "Massiveness",
                Bounds = new Jalberel.Shared.Models.Util.Bounds
                {
                    Center = {
                        X = playerBase.Bounds.Center.X + (int)offset.x,
                        Y = playerBase.Bounds.Center.Y + (int)offset.y,
                    },
                    Min ={
                        X = playerBase.Bounds.Min.X + (int)offset.x,
                        Y = playerBase.Bounds.Min.Y + (int)offset.y,},
                        Max = {
                        X = playerBase.Bounds.Max.X + (int)offset.x,
                        Y = playerBase.Bounds.Max.Y + (int)offset.y,},
                },
                Id = playerBase.Id,
                UserId = playerBase.UserId,
                BaseType = BaseType.PlayerBase
            };
            // The base is added to the user's bases while it still has no objects; the object list
            // is filled further down on this same instance.
            UserObject.MyUser.Bases.Add(tutorialBase);

            //============= WORLD OBJECTS =============

            int[] objectsSpawned =new int[]
            {
                (int)GameObjectId.Farm, 
                (int)GameObjectId.Farm, 
                (int)GameObjectId.Farm, 
                (int)GameObjectId.Farm, 
                (int)GameObjectId.Farm, 
                (int)GameObjectId.FoodSilo, 
                (int)GameObjectId.FoodSilo, 
                (int)GameObjectId.FoodSilo, 
                (int)GameObjectId.OilPump, 
                (int)GameObjectId.Obstacle1, 
                (int)GameObjectId.Obstacle1, 
                (int)GameObjectId.Obstacle1,
                (int)GameObjectId.Obstacle1, 
                (int)GameObjectId.OilTank, 
                (int)GameObjectId.OilTank, 
                (int)GameObjectId.OilTank, 
                (int)GameObjectId.OilTank, 
                (int)GameObjectId.OilTank, 
                (int)GameObjectId.OilTank, 
                (int)GameObjectId.FoodSilo, 
                (int)GameObjectId.FoodSilo,
                (int)GameObjectId.LivingQuarters, 
                (int)GameObjectId.LivingQuarters, 
                (int)GameObjectId.OilPump, 
                (int)GameObjectId.Obstacle3, 
                (int)GameObjectId.Obstacle1,
                (int)GameObjectId.FoodSilo,
                (int)GameObjectId.FoodSilo,
                (int)GameObjectId.LivingQuarters, 
                (int)GameObjectId.Metalworks, 
                (int)GameObjectId.Metalworks, 
                (int)GameObjectId.GeneralsMansion, 
                (int)GameObjectId.Obstacle2, 
                (int)GameObjectId.OilPump, 
                (int)GameObjectId.OilPump, 
                (int)GameObjectId.FoodSilo,
                (int)GameObjectId.OilPump, 
                (int)GameObjectId.OilPump, 
                (int)GameObjectId.OilPump, 
                (int)GameObjectId.OilPump, 
                (int)GameObjectId.Warehouse, 
                (int)GameObjectId.Warehouse, 
                (int)GameObjectId.OilPump, 
                (int)GameObjectId.OilTank, 
                (int)GameObjectId.OilTank, 
                (int)GameObjectId.OilTank, 
                (int)GameObjectId.OilTank, 
                (int)GameObjectId.OilTank, 
                (int)GameObjectId.Radar, // the radar step 2_2 switches off
                
            };
            
            // Read with the same index as objectsSpawned and positions, so the three arrays must
            // stay the same length (49 entries each now). A missing entry throws
            // IndexOutOfRangeException in the loop below. For example, index 8 gives the first
            // OilPump level 5.
            int[] internalLevel = new int[]
            {
                3, 3, 5, 3, 6, 4, 7, 8, 5, 4,
                4, 4, 4, 6, 9, 9, 10, 10, 9, 8,
                8, 10, 3, 5, 3, 6, 5, 3, 3, 2,
                1, 1, 3, 2, 2, 3, 1, 3, 9, 4,
                5, 7, 2, 0, 0, 0, 0, 0, 3,
            };

            // Each entry is the Min corner of one object, measured from the base's Min.X and below
            // its Max.Y. With Min.X 1000 and Max.Y 300, the first Farm lands at (1001, 292).
            Vector2[] positions = new Vector2[]
            {
                new Vector2(tutorialBase.Bounds.Min.X + 1,tutorialBase.Bounds.Max.Y - 8),
                new Vector2(tutorialBase.Bounds.Min.X + 1,tutorialBase.Bounds.Max.Y - 14),
                new Vector2(tutorialBase.Bounds.Min.X + 6,tutorialBase.Bounds.Max.Y - 8),
                new Vector2(tutorialBase.Bounds.Min.X + 6,tutorialBase.Bounds.Max.Y - 14),
                new Vector2(tutorialBase.Bounds.Min.X + 11,tutorialBase.Bounds.Max.Y - 8),
                new Vector2(tutorialBase.Bounds.Min.X + 6,tutorialBase.Bounds.Max.Y),
                new Vector2(tutorialBase.Bounds.Min.X + 14,tutorialBase.Bounds.Max.Y),
                new Vector2(tutorialBase.Bounds.Min.X + 22,tutorialBase.Bounds.Max.Y - 8),
                new Vector2(tutorialBase.Bounds.Min.X + 25,tutorialBase.Bounds.Max.Y - 5),
                new Vector2(tutorialBase.Bounds.Min.X + 30,tutorialBase.Bounds.Max.Y - 10),
                new Vector2(tutorialBase.Bounds.Min.X + 34,tutorialBase.Bounds.Max.Y - 10),
                new Vector2(tutorialBase.Bounds.Min.X + 38,tutorialBase.Bounds.Max.Y - 10),
                new Vector2(tutorialBase.Bounds.Min.X + 42,tutorialBase.Bounds.Max.Y - 10),
                
                
                new Vector2(tutorialBase.Bounds.Min.X + 2,tutorialBase.Bounds.Max.Y - 22),
                new Vector2(tutorialBase.Bounds.Min.X + 6,tutorialBase.Bounds.Max.Y - 22),
                new Vector2(tutorialBase.Bounds.Min.X + 6,tutorialBase.Bounds.Max.Y - 29),
                new Vector2(tutorialBase.Bounds.Min.X + 11,tutorialBase.Bounds.Max.Y - 22),
                new Vector2(tutorialBase.Bounds.Min.X + 11,tutorialBase.Bounds.Max.Y - 29),
                new Vector2(tutorialBase.Bounds.Min.X + 2,tutorialBase.Bounds.Max.Y - 29),
                
                new Vector2(tutorialBase.Bounds.Min.X + 17,tutorialBase.Bounds.Max.Y - 22),
                new Vector2(tutorialBase.Bounds.Min.X + 28,tutorialBase.Bounds.Max.Y - 22),
                new Vector2(tutorialBase.Bounds.Min.X + 20,tutorialBase.Bounds.Max.Y - 22),
                new Vector2(tutorialBase.Bounds.Min.X + 33,tutorialBase.Bounds.Max.Y - 17),
                new Vector2(tutorialBase.Bounds.Min.X + 33,tutorialBase.Bounds.Max.Y - 22),
                new Vector2(tutorialBase.Bounds.Min.X + 40,tutorialBase.Bounds.Max.Y - 22),
                
                new Vector2(tutorialBase.Bounds.Min.X + 11,tutorialBase.Bounds.Max.Y - 33),
                new Vector2(tutorialBase.Bounds.Min.X + 9,tutorialBase.Bounds.Max.Y - 37),
                new Vector2(tutorialBase.Bounds.Min.X + 1,tutorialBase.Bounds.Max.Y - 40),
                new Vector2(tutorialBase.Bounds.Min.X + 7,tutorialBase.Bounds.Max.Y - 41),
                new Vector2(tutorialBase.Bounds.Min.X + 7,tutorialBase.Bounds.Max.Y - 45),
                new Vector2(tutorialBase.Bounds.Min.X + 13,tutorialBase.Bounds.Max.Y - 41),
                new Vector2(tutorialBase.Bounds.Min.X + 11,tutorialBase.Bounds.Max.Y - 45),
                new Vector2(tutorialBase.Bounds.Min.X + 13,tutorialBase.Bounds.Max.Y - 47),
                
                new Vector2(tutorialBase.Bounds.Min.X + 35,tutorialBase.Bounds.Max.Y - 27),
                new Vector2(tutorialBase.Bounds.Min.X + 35,tutorialBase.Bounds.Max.Y - 31),
                new Vector2(tutorialBase.Bounds.Min.X + 35,tutorialBase.Bounds.Max.Y - 35),
                new Vector2(tutorialBase.Bounds.Min.X + 40,tutorialBase.Bounds.Max.Y - 31),
                new Vector2(tutorialBase.Bounds.Min.X + 40,tutorialBase.Bounds.Max.Y - 35),
                new Vector2(tutorialBase.Bounds.Min.X + 45,tutorialBase.Bounds.Max.Y - 38),
                new Vector2(tutorialBase.Bounds.Min.X + 30,tutorialBase.Bounds.Max.Y - 41),
                new Vector2(tutorialBase.Bounds.Min.X + 35,tutorialBase.Bounds.Max.Y - 41),
                new Vector2(tutorialBase.Bounds.Min.X + 25,tutorialBase.Bounds.Max.Y - 47),
                new Vector2(tutorialBase.Bounds.Min.X + 30,tutorialBase.Bounds.Max.Y - 48),
                new Vector2(tutorialBase.Bounds.Min.X + 1,tutorialBase.Bounds.Max.Y - 37),
                new Vector2(tutorialBase.Bounds.Min.X + 15,tutorialBase.Bounds.Max.Y - 17),
                new Vector2(tutorialBase.Bounds.Min.X + 18,tutorialBase.Bounds.Max.Y - 47),
                new Vector2(tutorialBase.Bounds.Min.X + 40,tutorialBase.Bounds.Max.Y - 43),
                new Vector2(tutorialBase.Bounds.Min.X + 27,tutorialBase.Bounds.Max.Y - 30),
                new Vector2(tutorialBase.Bounds.Min.X + 20,tutorialBase.Bounds.Max.Y - 15),
            };
            
            // Replaces any existing list, then builds one object for each entry in objectsSpawned.
            tutorialBase.WorldObjects =new List<ClientWorldObject>();
            for (int i = 0; i < objectsSpawned.Length; i++)
            {
                var bounds = new Jalberel.Shared.Models.Util.Bounds();
                // The casts truncate the float coordinates; every value here is a whole number, so
                // nothing is lost.
                bounds.Min.X = (int)positions[i].x;
                bounds.Min.Y = (int)positions[i].y;
                
                var worldObject = new ClientWorldObject
                {
                    BaseId = playerBase.Id,
                    InternalLevel = internalLevel[i],
                    ObjectId = (GameObjectId)objectsSpawned[i],
                    Bounds = bounds
                };
                
                // Obstacles and buildings keep their footprints in different tables with different
                // field names, so the Max corner is looked up by kind. Max is inclusive: a 3 by 2
                // footprint at Min (1001, 292) ends at (1003, 293).
                if (worldObject.IsObstacle())
                {
                    worldObject.Bounds.Max.X = worldObject.Xmin() + Globals.GameObjects.Obstacles[worldObject.ObjectId].TilesX - 1;
                    worldObject.Bounds.Max.Y = worldObject.Ymin() + Globals.GameObjects.Obstacles[worldObject.ObjectId].TilesY - 1;
                }
                else
                {
                    worldObject.Bounds.Max.X = worldObject.Xmin() + Globals.GameObjects.Buildings[worldObject.ObjectId].TileSize.X - 1;
                    worldObject.Bounds.Max.Y = worldObject.Ymin() + Globals.GameObjects.Buildings[worldObject.ObjectId].TileSize.Y - 1;
                }
                
                // Simulate DB ID generation, Id=0 must be avoided
                worldObject.Id = i + 1;

                tutorialBase.WorldObjects.Add(worldObject);
            }
            
            UserObject.Instance.CreateBaseGroundAndIcon(tutorialBase);
            // Must be set before the oil-pump loop below, which reads the base back through this
            // field.
            TutorialInstanceMain.LargeBase = tutorialBase;
             
            // Converts the base's grid position to world space so the environment at that spot can
            // be hidden.
            Vector3 position = Map.GridToWorldPos(new Point(tutorialBase.X(), tutorialBase.Y()));
            World.Instance.HideEnvironmentAtBase(position, false);

            // Appends _Tutorial to the name of the parent of the base's interaction object, so
            // this base can be told apart by name in the scene hierarchy.
            tutorialBase.BaseInteractionInstance.transform.parent.name += "_Tutorial";

            
            // Buildings are spawned first and obstacles second, so BaseSceneObjects holds every
            // building ahead of every obstacle. Both loops use the same spawn call and the same Y
            // correction.
            tutorialBase.BaseSceneObjects = new List<GraphicalBaseObject>();
            for (int i = 0; i < tutorialBase.Buildings().Count; i++)
            {
                ClientWorldObject building = tutorialBase.Buildings()[i];
                GameObject newBuilding = Building.Instance.AddNewBuilding(building, false);
                var bc = newBuilding.GetComponent<PlayerBuildingObject>();
                GridPlacer.Instance.FixYpositionForBuilding(bc.Item, bc.transform);
                tutorialBase.BaseSceneObjects.Add(bc);
            }

            for (int i = 0; i < tutorialBase.Obstacles().Count; i++)
            {
                ClientWorldObject obstacle = tutorialBase.Obstacles()[i];
                GameObject newObstacle = Building.Instance.AddNewBuilding(obstacle, false);
                var oc = newObstacle.GetComponent<PlayerBuildingObject>();
                GridPlacer.Instance.FixYpositionForBuilding(oc.Item, oc.transform);
                tutorialBase.BaseSceneObjects.Add(oc);
            }
            
            foreach (var oilPump in TutorialInstanceMain.LargeBase.GetBuildingObjectsOfType(GameObjectId.OilPump))
            {
                // Hides the collect icon on each spawned OilPump of the tutorial base.
                oilPump.GetComponent<OilPump>().SetHiddenCollectIcon(true);
            }
            
            // Centres the camera on the tutorial base's grid position.
            World.Instance.MoveCameraToPositionAndReveal(
                false,
                TutorialInstanceMain.LargeBase.X(),
                TutorialInstanceMain.LargeBase.Y(),
                 24, 
                 true);
            
            // Invoke finds the method by its string name, so renaming FinishLoad breaks this call
            // without a compile error. Setup is reported complete one second after the spawning
            // above.
            Invoke("FinishLoad",1f);
        }
    

        /// <summary>
        /// Public so that Invoke can reach it. It logs the event and tells the game initializer
        /// that tutorial setup has finished.
        /// </summary>
        public void FinishLoad()
        {
            Debugger.Info("Finish Base Setup", Debugger.LogCategory.Tutorial);
            GameInitializer.TutorialInitializationComplete();
        }
    }
    
    /// <summary>
    /// On the first click it passes -1 to PlaySequence and then destroys only this component, not
    /// its GameObject, so the tutorial step fires once.
    /// </summary>
    public class TutorialSequenceBuildingClick: Dragger
    {
        public override void OnClick()
        {
            TutorialManager.Instance.PlaySequence(-1);
            Destroy(this);
        }
    }
    
    /// <summary>
    /// Runs the base click action first, then advances the tutorial and removes this component, so
    /// the tutorial step fires on one click only.
    /// </summary>
    public class TutorialSequenceClick: ResourceActionClick
    {
        public override void OnClick()
        {
            base.OnClick();
            TutorialManager.Instance.PlaySequence(-1);
            Destroy(this);
        }
    }
}
