/*
 * Starts the research tutorial. After logging, it initializes the visual aids and blocks MarkUx,
 * world and NGUI input. It then gives TutorialManager a fresh list of eight research sequences,
 * starts playing them and marks the extended tutorial as active.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Tutorial.Scripts
{
    public class TutorialInstanceResearch : MonoBehaviour
    {
        #region Methods

        public static void Initialize()
        {
            Debugger.Info("#Tutorial# Start Research Tutorial");
            TutorialUtilityVisualAids.Initialize();

            UIManager.BlockInput(new List<BlockInputType> { BlockInputType.MarkUx, BlockInputType.World, BlockInputType.Ngui });
            
            TutorialManager.Instance.CurrentSequenceList = InitializeResearch();
            TutorialManager.Instance.PlaySequenceInvoke();

            TutorialManager.Instance.InExtendedTutorial = true;
        }

        public static List<ITutorialSequence> InitializeResearch()
        {
            // Sequences play in list order, and each call creates new instances, so a second run
            // does not reuse the objects of the first.
            List<ITutorialSequence> sequenceList = new List<ITutorialSequence>
            {   
                new ResearchSequence1_1(),
                new ResearchSequence1_2(),
                new ResearchSequence1_3(),
                new ResearchSequence1_4(),
                new ResearchSequence1_6(),
                new ResearchSequence1_7(),
                new ResearchSequence1_8(),
                new ResearchSequence1_9()
            };

            return sequenceList;
        }

        #endregion
    }
}
