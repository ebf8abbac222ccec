/*
 * Final main-tutorial step that hands control back to the player. It closes the open view, clears
 * any selection, unblocks input and shows the menu, alliance, workers and coordinates UI. It then
 * leaves tutorial mode, records the main tutorial as played and restores the device sleep timeout.
 */
using UnityEngine;

namespace Assets.Tutorial.Scripts
{
    public class TutorialSequence5_5 : ITutorialSequence
    {
        public TutorialSequence5_5()
        { }

        #region Implementation of ITutorialSequence

        /// <summary>
        /// Auto-property that this class never assigns.
        /// </summary>
        public InteractivityParameters InteractivityParameters { get; set; }

        public void Play()
        {
            ViewManager.Instance.CloseView();
            GridPlacer.Instance.ResetSelection();
            UIManager.UnblockInputs();

            var listOfUiElements = new[] { 
                UiUser.Instance.UiMenu, UiUser.Instance.UiAlliance, UiUser.Instance.UiWorkers, UiUser.Instance.UiCoords 
            };
            UiUser.ShowItems(listOfUiElements, true, 1f);

            TutorialManager.Instance.InTutorial = false;
            TutorialManager.Instance.CurrentSequenceList = null;

            PlayerPrefsManager.SetTutorialPlayed(ExtendedTutorial.Main);

            // Returns Unity's screen sleep timeout to the device's system setting.
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
            TutorialManager.Instance.InExtendedTutorial = false;
        }

        public void Reset()
        {
        }

        public void SetContinueCondition()
        {
        }
        #endregion
    }
}
