/*
 * Starts the train-unit tutorial. It initializes the visual aids, blocks MarkUx, world and NGUI
 * input and resets the grid placer's selection. It then gives TutorialManager nine new sequences,
 * starts playing them and marks the extended tutorial as active.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Tutorial.Scripts
{
    public class TutorialInstanceTrainUnit : MonoBehaviour
    {
        #region Methods

        public static void Initialize()
        {
            TutorialUtilityVisualAids.Initialize();

            Debugger.Info("#Tutorial# Start Train Unit Tutorial");
            UIManager.BlockInput(new List<BlockInputType> { BlockInputType.MarkUx, BlockInputType.World, BlockInputType.Ngui });
            // The selection reset happens before any sequence is assigned or played.
            GridPlacer.Instance.ResetSelection();

            TutorialManager.Instance.CurrentSequenceList = InitializeTrainUnit();
            TutorialManager.Instance.PlaySequenceInvoke();

            TutorialManager.Instance.InExtendedTutorial = true;
        }

        public static List<ITutorialSequence> InitializeTrainUnit()
        {
            // The nine sequences are created anew on each call and play in this order.
            List<ITutorialSequence> sequenceList = new List<ITutorialSequence>
            {   
                new TrainUnitSequence1_1(),
                new TrainUnitSequence1_2(),
                new TrainUnitSequence1_3(),
                new TrainUnitSequence1_4(),
                new TrainUnitSequence1_5(),
                new TrainUnitSequence1_6(),
                new TrainUnitSequence1_7(),
                new TrainUnitSequence1_8(),
                new TrainUnitSequence1_9(),
            };

            return sequenceList;
        }

        #endregion
    }
}
