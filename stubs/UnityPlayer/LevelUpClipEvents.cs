// The host's part (stand-in for the animation events of the level-up screen's Animator clip): once LevelUpAnim.StartAnim
// sets the clip's "Start" trigger, the clip's events AnimPhase1, AnimPhase2 and AnimPhase3 run at their times.
using UnityEngine;

namespace UnityPlayer
{
    public class LevelUpClipEvents : MonoBehaviour
    {
        private static readonly float[] EventTimes = { 0.3f, 0.8f, 1.3f };

        private float _startedAt = -1f;
        private int _next;

        private void LateUpdate()
        {
            var animator = GetComponent<Animator>();
            if (animator.GetBool("Start"))
            {
                animator.ResetTrigger("Start");
                _startedAt = Time.time;
                _next = 0;
            }
            if (_startedAt < 0f || _next >= EventTimes.Length || Time.time - _startedAt < EventTimes[_next]) return;

            var anim = GetComponent<LevelUpAnim>();
            switch (_next++)
            {
                case 0: anim.AnimPhase1(); break;
                case 1: anim.AnimPhase2(); break;
                default: anim.AnimPhase3(); break;
            }
        }
    }
}
