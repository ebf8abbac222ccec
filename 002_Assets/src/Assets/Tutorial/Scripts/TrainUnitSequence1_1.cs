/*
 * Opens the barracks training tutorial. Play reports a Start progression event, sets the continue
 * condition and moves the camera to the first Barrack of the current base. The guide character
 * then waves and speaks the first train-unit line. Reset reports Complete, stops the voice channel
 * and hides the character again.
 */
using Assets.Tutorial.Scripts;
using GameAnalyticsSDK;
using UnityEngine;


namespace Assets.Tutorial.Scripts
{
    public class TrainUnitSequence1_1 : ITutorialSequence
    {
        /// <summary>
        /// This is a field initializer, so the Cam component is fetched when the sequence object is
        /// constructed; Init.Instance.mainCamera must already exist by then.
        /// </summary>
        readonly Cam _camScript = Init.Instance.mainCamera.gameObject.GetComponent<Cam>();

        public TrainUnitSequence1_1()
        { }

        #region Implementation of ITutorialSequence

        public InteractivityParameters InteractivityParameters
        {
            get
            {
                return new InteractivityParameters
                {
                    ContinueOnSkip = false,
                    AnimationTime = 2f,
                    BlockActionTime = 2f,
                    AutoContinueAfter = 0f
                };
            }
        }

        public void Play()
        {
            AnalyticsManager.SendProgressionEvent(GAProgressionStatus.Start, "TutorialTrainUnit", GetType().Name);
            SetContinueCondition();

            // Takes the first Barrack, so the step relies on the current base having at least one;
            // the added vector term below is zero, so the camera targets the building's exact
            // position.
            var barracksObject = World.Instance.CurrentBase.GetBuildingObjectsOfType(Jalberel.Shared.Enums.GameObjectId.Barrack)[0];
            _camScript.goTo(barracksObject.transform.position + 0 * new Vector3());

            ConversationManager.Instance.RevealCharacter(false);
            ConversationManager.Instance.SetCharacterTrigger("Action_Waving");
            ConversationManager.Instance.SpeakLine(CharacterLines.GeneralLines_TrainUnit[0], "Action_AngryTalk", false, true);

        }

        public void Reset()
        {
            AnalyticsManager.SendProgressionEvent(GAProgressionStatus.Complete, "TutorialTrainUnit", GetType().Name);

            AudioHandler.Instance.StopAudioChannel(AudioChannel.Voice);
            ConversationManager.Instance.HideCharacter(false);
        }

        #endregion

        void SetContinueCondition()
        {
            PressCollider.Instance.UsePressCollider(false);
        }
    }
}
