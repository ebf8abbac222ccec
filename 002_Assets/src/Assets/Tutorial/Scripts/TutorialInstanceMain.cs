/*
 * Runs the main tutorial around a large base built from the player's first base. That base is
 * retyped to City, taken out of the user's base list and passed to TutorialBaseCreator. The class
 * also spawns a zombie horde near the large base, toggles building visibility of other bases,
 * randomly damages buildings and can tear the large base down again. Instance, StartBase and
 * LargeBase are static and read by TutorialAttackCreator, and LargeBase must be set before
 * CreateZombies, DestroyLargeBase or attack creation run. Initialize only assigns the 41 sequences
 * and does not start playback.
 */
using UnityEngine;
using System.Linq;
using Jalberel.Shared.Enums;
using System.Collections.Generic;
using Jalberel.Shared;
using Jalberel.Shared.Models.Dto;

namespace Assets.Tutorial.Scripts
{
    public class TutorialInstanceMain : MonoBehaviour
    {
        #region Members

        /// <summary>
        /// Set by the first Awake only; later instances leave it unchanged.
        /// </summary>
        public static TutorialInstanceMain Instance;
        public static OwnBase TutorialBase; 

        /// <summary>
        /// Filled in by Initialize from the object tagged troops rather than through the inspector.
        /// </summary>
        [HideInInspector]
        public TutorialAttackCreator AttackCreator;

        [HideInInspector]
        public GameObject ZombieHordePrefab;

        [HideInInspector]
        public GameObject ZombieHorde;

        [HideInInspector]
        public static OwnBase StartBase;
        [HideInInspector]
        public Vector3 StartBasePos;

        [HideInInspector]
        public static OwnBase LargeBase;
        [HideInInspector]
        public Vector3 LargeBasePos;

        [HideInInspector]
        public int BaseIdLarge;

        [HideInInspector]
        public int BaseIdSmall;

        [HideInInspector]
        public bool ShowAttackReport;

        #endregion


        #region Methods

        void Awake()
        {
            if (Instance == null) Instance = this;
        }

        public void Initialize()
        {
            TutorialUtilityVisualAids.Initialize();

            Debugger.Info("#Tutorial# Start Main Tutorial");

            UIManager.BlockInput(new List<BlockInputType> {BlockInputType.MarkUx, BlockInputType.World, BlockInputType.Ngui });
            SetFakeBase();
            // A GameObject tagged troops that carries a TutorialAttackCreator must exist in the
            // scene at this point.
            AttackCreator = GameObject.FindGameObjectWithTag("troops").GetComponent<TutorialAttackCreator>();
            UiUser.HideAllUiItems();

            TutorialManager.Instance.InExtendedTutorial = true;
            // The list is only assigned here; unlike the other tutorial starters in this
            // namespace, this method does not call PlaySequenceInvoke.
            TutorialManager.Instance.CurrentSequenceList = InitializeMain();
        }

        private static void SetFakeBase()
        {
            // First() throws when the user owns no bases. The first base is retyped to City, and
            // the first own-base interaction is refreshed with it before the base leaves the
            // user's base list.
            StartBase = (OwnBase) UserObject.MyUser.Bases.First();
            StartBase.BaseType = BaseType.City;
            BaseInteractionPool.OwnBaseInteractions.First().UpdateInfo(StartBase);

            UserObject.MyUser.Bases.Remove(StartBase);

            // The removed base is handed to the TutorialBaseCreator found on the TutorialManager
            // object.
            TutorialManager.Instance.GetComponent<TutorialBaseCreator>().InitLargeBase(StartBase);
        }

        public static void DestroyLargeBase() 
        {
            // Every scene object is cast to PlayerBuildingObject, so any other kind of object in
            // the list throws InvalidCastException.
            for (int i = 0; i < LargeBase.BaseSceneObjects.Count; i++) 
            {
                GraphicalBaseObject item = LargeBase.BaseSceneObjects[i];
                PlayerBuildingObject building = (PlayerBuildingObject)item;
                Destroy(building.gameObject);
            }

            UserObject.MyUser.Bases.Remove(LargeBase);
            // Destroying the parent object of the base interaction also destroys its children,
            // including a horde that CreateZombies parented there.
            Destroy(LargeBase.BaseInteractionInstance.transform.parent.gameObject);
        }

        public static void ResetWorld() 
        {
            DestroyLargeBase();
        }

        public void CreateZombies()
        {
            ZombieHorde = Instantiate(ZombieHordePrefab);
            ZombieHorde.transform.SetParent(LargeBase.BaseInteractionInstance.transform.parent);
            ZombieHorde.SetActive(true);
            // SetParent keeps the world position, so the scale and local position are set
            // afterwards: scale 2 on every axis, 50 units up in the parent's local space.
            ZombieHorde.transform.localScale = Vector3.one * 2f;
            ZombieHorde.transform.localPosition = new Vector3(0, 50, 0);
        }

        // we currently hide all base buildings to create attacks
        // to ignore the tutorial bases this functions enables all buildings except the tutorial bases
        private void ShowBaseBuildings(ClientBase targetBase = null)
        {
            // Without targetBase, the buildings of every pool entry are activated. With it,
            // entries at other map positions are skipped, and the first entry at the same position
            // owned by the same user ends the whole loop. Each entry that reaches the cast must
            // hold a PlayerBase.
            for (int i = 0; i < BaseInteractionPool.BaseInteractions.Length; i++)
            {
                BaseInteraction item = BaseInteractionPool.BaseInteractions[i];

                // When targetBase is given, only bases at its map position are touched.
                if (targetBase != null && (item.TheBase.X() != targetBase.X() || item.TheBase.Y() != targetBase.Y()))
                    continue;

                // if we only hid one base, don't hide the rest
                if (targetBase != null && item.TheBase.UserId == targetBase.UserId)
                    return;

                PlayerBase playerBase = (PlayerBase)item.TheBase;

                foreach (GraphicalBaseObject targetBuilding in playerBase.BaseSceneObjects)
                    targetBuilding.gameObject.SetActive(true);
            }
        }

        // called by methods that initialize tutorial attacks, to create the mockups
        // excludes the tutorial bases 
        public void HideBuildingsAtMockBase(OwnBase targetBase = null)
        {
            // The scan starts at index 5, so the first five pool entries are never hidden. It
            // stops at the first entry with no base, leaving all later entries untouched.
            for (int i = 5; i < BaseInteractionPool.BaseInteractions.Length; i++)
            {
                BaseInteraction item = BaseInteractionPool.BaseInteractions[i];

                if (item.TheBase == null)
                    return;

                // When targetBase is given, only bases at its map position are touched.
                if (targetBase != null && (item.TheBase.X() != targetBase.X() || item.TheBase.Y() != targetBase.Y()))
                    continue;

                // if we only hid one base, don't hide the rest
                if (targetBase != null && item.TheBase.UserId == targetBase.UserId)
                    return;

                PlayerBase playerBase = (PlayerBase)item.TheBase;

                for (int k = 0; k < playerBase.BaseSceneObjects.Count; k++)
                {
                    GraphicalBaseObject targetBuilding = playerBase.BaseSceneObjects[k];

                    targetBuilding.gameObject.SetActive(false);
                }
            }
        }

        private void EnableBaseIcons()
        {
            // The parent of a pool entry is activated once for each own-base interaction that
            // differs from it. With no own-base interactions nothing is enabled, and an own entry
            // is still enabled when another own entry exists.
            for (int i = 0; i < BaseInteractionPool.BaseInteractions.Length; i++)
            {
                BaseInteraction item = BaseInteractionPool.BaseInteractions[i];

                for (int j = 0; j < BaseInteractionPool.OwnBaseInteractions.Count; j++)
                {
                    BaseInteraction ownITem = BaseInteractionPool.OwnBaseInteractions[j];

                    if (ownITem == item)
                        continue;

                    item.transform.parent.gameObject.SetActive(true);
                }
            }
        }

        public void DamageAllBuildings(OwnBase theBase)
        {
            for (int i = 0; i < theBase.BaseSceneObjects.Count; i++)
            {
                GraphicalBaseObject item = theBase.BaseSceneObjects[i];
                // Random.Range with int arguments excludes the upper bound, giving 0 to 9. Values
                // 6 to 9 skip the building, so each eligible building is damaged with a chance of
                // 6 in 10, while obstacles and walls are never damaged.
                int counter = Random.Range(0, 10);

                if (item.Item.IsObstacle() || counter > 5 || item.Item.ObjectId == GameObjectId.Wall)
                    continue;

                item.SetDamaged(true);
            }
        }

        void DestroyZombies()
        {
            Destroy(ZombieHorde);
        }

        public void RemoveAttacks() 
        {
            // Attacks are removed by the AttackId carried on each incoming movement, not through
            // the ClientAttack objects that TutorialAttackCreator keeps in its array.
            for (int i = 0; i < Troops.IncomingMovements.Count; i++) 
            {
                TroopMovement movement = Troops.IncomingMovements[i];
                Troops.Instance.RemoveAttack(movement.AttackId);
            }
        }

        public static List<ITutorialSequence> InitializeMain() 
        {
            // The list order is the order in which the sequences reach TutorialManager, and every
            // call builds a new list with new sequence objects.
            List<ITutorialSequence> sequenceList = new List<ITutorialSequence>
            {
                // PART ONE: TAPPING OWN BASE

                new TutorialSequence1_1(),
                new TutorialSequence1_2(),
                new TutorialSequence1_4(),
                new TutorialSequence1_5(),
                new TutorialSequence1_6(),
                new TutorialSequence1_7(),
                new TutorialSequence1_8(),
                new TutorialSequence1_9(),

                // PART TWO: TUTORIAL ATTACK

                new TutorialSequence2_0(),
                new TutorialSequence2_2(),
                new TutorialSequence2_3(),
                new TutorialSequence2_4(),
                new TutorialSequence2_5(),
                new TutorialSequence2_6(),
                new TutorialSequence2_7(),
                new TutorialSequence2_9(),

                // PART THREE: PREPARE FOR WAR

                new TutorialSequence3_0(),
                new TutorialSequence3_1(),
                new TutorialSequence3_2(),
                new TutorialSequence3_3(),
                new TutorialSequence3_4(),
                new TutorialSequence3_5(),
                new TutorialSequence3_6(),
                new TutorialSequence3_7(),
                new TutorialSequence3_8(),
                new TutorialSequence3_9(),

                // PART FOUR: DEFENSE

                new TutorialSequence4_0(),
                new TutorialSequence4_1(),
                new TutorialSequence4_2(),
                new TutorialSequence4_3(),
                new TutorialSequence4_4(),
                new TutorialSequence4_5(),
                new TutorialSequence4_6(),
                new TutorialSequence4_7(),
                new TutorialSequence4_9(),

                // PART FIVE: RESOURCES AND OUTRO

                new TutorialSequence5_0(),
                new TutorialSequence5_1(),
                new TutorialSequence5_2(),
                new TutorialSequence5_3(),
                new TutorialSequence5_4(),
                new TutorialSequence5_5(),
            };

            return sequenceList;
        }

        #endregion
    }
}
