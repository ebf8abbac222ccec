/*
 * Taps and drags go through TapInput, so NGUI's UICamera and the game's InputManager handle them
 * as they would a finger; each test then checks GridPlacer's selection and state, InputManager's
 * last hit or the base view's button menu. Every test starts a fresh game first, from the default
 * data or with changed starting data, and finds its target among the current base's scene objects.
 * Frames are run between steps because menus, animations and server replies take effect over
 * several frames. The game's singletons (World, GridPlacer, Init, InputManager) are the state the
 * steps share.
 */
using System.Linq;
using Jalberel.Shared.Enums;
using UnityEngine;
using Xunit;

namespace Jalberel.Tests.Input
{
    /// <summary>
    /// A tap on the world in the own base: UICamera hands it to InputManager (the fall-through receiver),
    /// which casts a ray from the screen point and hands the press and click to the InputDetector of the
    /// tagged collider hit (a building's Dragger, an obstacle's Obsticle), or, over nothing, clears the
    /// selection.
    /// </summary>
    public class TapTests
    {
        /// <summary>
        /// First throws when the current base holds no building of that type, so each type asked
        /// for must be in the starting base.
        /// </summary>
        private static PlayerBuildingObject Building(GameObjectId type)
        {
            return World.Instance.CurrentBase.BaseSceneObjects.OfType<PlayerBuildingObject>().First(b => b.Item.ObjectId == type);
        }

        /// <summary>
        /// The base view's button menu; its children under "buttons" are switched on or off by the
        /// kind of object selected.
        /// </summary>
        private static GameObject Menu => Init.Instance.UiObjectsRoot.FindChild("BaseView/ButtonObject").gameObject;

        private static void Start()
        {
            // A failed start fails the test here instead of surfacing later as a null reference in
            // a singleton.
            Assert.True(StartedGame.Start());
        }

        [Fact]
        public void TapOnABuildingOfTheOwnBase_SelectsItAndShowsItsMenu()
        {
            Start();
            var farm = Building(GameObjectId.Farm);

            // OnScreen also moves the main camera over the farm, so the projected point lies on
            // the screen.
            TapInput.Tap(TapInput.OnScreen(farm));
            // The menu, open since the start, closes and opens again with the building's buttons 0.3 s on.
            StartedGame.RunFrames(15);

            // The ray hits the "box/intersection" child's collider, not the building's root, so
            // that transform is what InputManager records.
            Assert.Same(farm.transform.FindChild("box/intersection"), InputManager.Instance.LastHitObject);
            Assert.Same(farm, GridPlacer.Selected);
            Assert.Equal(BuildingInteractionState.SelectionActive, GridPlacer.Instance.CurrentState);
            Assert.True(Menu.activeSelf);
            // A building's menu shows info and upgrade and hides the obstacle button; the obstacle
            // test checks the reverse.
            Assert.True(Menu.transform.Find("buttons/buildingInfo").gameObject.activeSelf);
            Assert.True(Menu.transform.Find("buttons/buildingUpgradeWindow").gameObject.activeSelf);
            Assert.False(Menu.transform.Find("buttons/buildingObstacle").gameObject.activeSelf);
        }

        [Fact]
        public void TapOnNothing_SelectsNothing_AndClearsASelection()
        {
            Start();
            var farm = Building(GameObjectId.Farm);
            // The test relies on no collider or widget lying under this point near the screen's
            // lower left corner.
            var nothing = new Vector3(5f, 5f, 0f);

            TapInput.Tap(nothing);
            Assert.True(GridPlacer.Selected == null);

            TapInput.Tap(TapInput.OnScreen(farm));
            Assert.Same(farm, GridPlacer.Selected);
            StartedGame.RunFrames(10);

            // A tap on nothing with the farm selected clears it, keeps it as LastSelected and
            // returns the state to Idle.
            TapInput.Tap(nothing);
            Assert.True(GridPlacer.Selected == null);
            Assert.Same(farm, GridPlacer.LastSelected);
            Assert.Equal(BuildingInteractionState.Idle, GridPlacer.Instance.CurrentState);
        }

        [Fact]
        public void TapOnAnObstacle_SelectsItWithTheObstacleMenu()
        {
            Start();
            var obstacle = World.Instance.CurrentBase.BaseSceneObjects.OfType<PlayerBuildingObject>().First(b => b.Item.IsObstacle());

            TapInput.Tap(TapInput.OnScreen(obstacle));

            Assert.Same(obstacle, GridPlacer.Selected);
            Assert.True(obstacle.GridMesh.gameObject.activeSelf);
            Assert.True(Menu.transform.Find("buttons/buildingObstacle").gameObject.activeSelf);
            Assert.False(Menu.transform.Find("buttons/buildingInfo").gameObject.activeSelf);
        }

        [Fact]
        public void TapAfterALevelUp_StillSelectsABuilding()
        {
            // 5 xp: the rocks' 8 bring level 2 (10 xp).
            Assert.True(Base.BaseGame.Start(data => data["StartingUser"]["Xp"] = 5));
            var rocks = World.Instance.CurrentBase.BaseSceneObjects.OfType<PlayerBuildingObject>().First(b => b.Item.IsObstacle());
            TapInput.Tap(TapInput.OnScreen(rocks));
            // The selected rocks are removed directly, which grants their xp and so starts the
            // level-up clip.
            GridPlacer.Instance.removeObs();
            Assert.True(LevelUpAnim.IsPlaying);

            // The level-up clip plays to its badge.
            Assert.True(StartedGame.RunUntil(() => LevelUpAnim.Instance.transform.Find("Badge/Badge").gameObject.activeSelf, 90));
            var farm = Building(GameObjectId.Farm);
            // The farm is tapped while the level-up clip is still showing, and the selection still
            // has to reach it.
            TapInput.Tap(TapInput.OnScreen(farm));

            Assert.Equal("2", LevelUpAnim.Instance.transform.Find("Badge/Badge/LevelLabel").GetComponent<TMPro.TextMeshPro>().text);
            Assert.Same(farm, GridPlacer.Selected);

            // Its close button fades it out and hides it.
            LevelUpAnim.Instance.transform.Find("CloseButton").GetComponent<UIButton>().OnClick();
            Assert.True(StartedGame.RunUntil(() => !LevelUpAnim.Instance.gameObject.activeSelf, 60));
            Assert.False(LevelUpAnim.IsPlaying);
        }

        [Fact]
        public void LongPressAndDragOnABuilding_MovesIt_AndApplySendsItsNewCorner()
        {
            Start();
            var silo = Building(GameObjectId.FoodSilo);
            // The grid corner's Y before the drag; the test expects the drag to change Y, not just
            // X.
            var fromY = silo.Item.Bounds.Min.Y;
            var at = TapInput.OnScreen(silo);

            // The drag ends 150 pixels to the right on the screen.
            TapInput.LongPressAndDrag(at, at + new Vector3(150f, 0f, 0f));

            // After the release the building waits in Placing until it is confirmed, with the
            // proposed corner in NewGridPos.
            Assert.Equal(BuildingInteractionState.Placing, GridPlacer.Instance.CurrentState);
            var to = GridPlacer.Instance.StateInfo.NewGridPos;
            Assert.NotEqual(fromY, to.Y);
            // The Apply button is a world-space collider, so it is tapped at its projected screen
            // point like a building.
            var apply = GameObject.Find("/Container/BuildingContainer/Confirm/Apply").GetComponent<BoxCollider>();
            TapInput.Tap(Init.Instance.mainCamera.WorldToScreenPoint(apply.bounds.center));

            // The move is done once the server's copy of the building, read by OnServer, holds the
            // new corner.
            Assert.True(StartedGame.RunUntil(() => Base.BaseGame.OnServer(silo.Item.Id).Bounds.Min.Y == to.Y));
            Assert.Equal(to.X, Base.BaseGame.OnServer(silo.Item.Id).Bounds.Min.X);
            Assert.Equal(to.Y, silo.Item.Bounds.Min.Y);
        }

        [Fact]
        public void TapWhileTheInputIsLocked_ReachesNoHandler()
        {
            Start();
            var farm = Building(GameObjectId.Farm);
            // glLock locks the game's input before the tap.
            Init.Instance.glLock();

            TapInput.Tap(TapInput.OnScreen(farm));

            Assert.True(GridPlacer.Selected == null);
            // Not Pressing shows that the press never reached the building's handler either.
            Assert.NotEqual(BuildingInteractionState.Pressing, GridPlacer.Instance.CurrentState);
        }
    }
}
