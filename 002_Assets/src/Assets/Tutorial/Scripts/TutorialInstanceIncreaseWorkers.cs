/*
 * Starts the increase-workers tutorial by blocking MarkUx, world and NGUI input, handing
 * TutorialManager a fresh list of four sequences and starting playback, then marking the extended
 * tutorial as active.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Tutorial.Scripts
{
    public class TutorialInstanceIncreaseWorkers : MonoBehaviour
    {
        #region Methods

        public static void Initialize()
        {
            Debugger.Info("#Tutorial# Start Increase Workers Tutorial");

            UIManager.BlockInput(new List<BlockInputType> { BlockInputType.MarkUx, BlockInputType.World, BlockInputType.Ngui });

            TutorialManager.Instance.CurrentSequenceList = InitializeIncreaseWorkers();
            TutorialManager.Instance.PlaySequenceInvoke();

            TutorialManager.Instance.InExtendedTutorial = true;
        }

        public static List<ITutorialSequence> InitializeIncreaseWorkers()
        {
            // A new list with new sequence objects is built on each call, and its order is the
            // play order.
            List<ITutorialSequence> sequenceList = new List<ITutorialSequence>
            {   
                // PART TWO: INCREASE WORKERS

                new IncreaseWorkersSequence1_1(),
                new IncreaseWorkersSequence1_2(),
                new IncreaseWorkersSequence1_3(),
                new IncreaseWorkersSequence1_4(),
            };

            return sequenceList;
        }

        #endregion
    }
}
