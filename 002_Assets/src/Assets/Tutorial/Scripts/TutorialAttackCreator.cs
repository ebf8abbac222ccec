/*
 * Builds the zombie attacks of the tutorial. For each slot it places a fake meteorite source base,
 * owned by the zombie user, at an editor-set offset from TutorialInstanceMain.LargeBase, and sends
 * 50 Zombie1 units from it to that base. Each attack is then registered in Troops.Attacks and gets
 * its movement from Troops.Instance. LargeBase must be set before InitializeTutorialTroops runs.
 */
using UnityEngine;
using System.Linq;
using Jalberel.Shared;
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;
using System.Collections.Generic;
using Jalberel.Shared.Models.Util;
using Bounds = Jalberel.Shared.Models.Util.Bounds;

namespace Assets.Tutorial.Scripts
{
    public class TutorialAttackCreator : MonoBehaviour {

        #region Members

        public GameObject TroopsMovementPrefab;        
            
        /// <summary>
        /// Position of the zombie tutorial attacks relative to the base (in game offset) (offset are set in editor)
        /// </summary>
        public Vector2[] ZombieAttackPositions = new Vector2[3];
        
        /// <summary>
        /// Array that holds the zombie tutorial attacks
        /// </summary>
        public ClientAttack[] ZombieAttack = new ClientAttack[3];

        #endregion


        #region Methods

        /// <summary>
        /// This method creates the zombie tutorial attacks on the large base
        /// </summary>
        public void InitializeTutorialTroops()
        {
            // ZombieAttackPositions is indexed with the same i, so it needs at least as many
            // entries as ZombieAttack or the loop throws.
            for (int i = 0; i < ZombieAttack.Length; i++)
            {
                Bounds bounds = new Bounds((int)(TutorialInstanceMain.LargeBase.X() + ZombieAttackPositions[i].x),
                    (int)(TutorialInstanceMain.LargeBase.Y() + ZombieAttackPositions[i].y), 1);

                ClientBase sourceBase = new ClientBase() {BaseType = BaseType.Meteorite, Bounds = bounds, UserId = GameSettings.ZombieUserId};

                Dictionary<GameObjectId, int> troops = new Dictionary<GameObjectId, int>()
                {{GameObjectId.Zombie1, 50}};
                
                // Ids run 1, 2, 3 and departure lies 1000 in the past. Arrival grows with the
                // fourth power of i+1, giving 10, 160 and 810 timestamp units ahead for i = 0, 1,
                // 2, so the attacks land well apart.
                ZombieAttack[i] = new ClientAttack()
                {
                    Id = i + 1,
                    DepartureTime = Server.TimeStamp - 1000,
                    ArrivalTime = (Server.TimeStamp + 10 * (i + 1) * (i + 1) * (i + 1) * (i + 1)),
                    AttackType = AttackType.Zombies,
                    SourceBase = sourceBase,
                    TargetBase = TutorialInstanceMain.LargeBase,
                };

                ZombieAttack[i].SetUnits(troops);

                Troops.Attacks.Add(ZombieAttack[i]);
                Troops.Instance.CreateAttackMovement(ZombieAttack[i]);
            }

            UiUser.HideItems(new[] { UiUser.Instance.UiAttackWarning });
        }

        public void RemoveAttacks() 
        {
        }

        void FirstZombiePulse()
        {
            // First() throws when there are no incoming movements. The pulse is set up on the
            // first movement, and then every incoming troop object, that one included, is
            // destroyed.
            Troops.IncomingMovements.First().TroopGameObject.transform.FindChild("FigureOfWar").GetComponent<PulseIcon>().InitializeDuplicate();

            foreach (var movement in Troops.IncomingMovements)
            {
                Destroy(movement.TroopGameObject);
            }
        }

        #endregion
    }
}
