/*
 * Lets a GameObject carry a list of simple actions, each tagged with the lifecycle stage at which
 * it runs. HackFunctionContainer scans its array in Awake, Start and every Update, and runs the
 * entries tagged with the current stage through TomeOfHacks. TomeOfHacks moves the transform to
 * last sibling or sets the object active or inactive. Awake also records whether any entry is
 * tagged Update, so Update can return at once otherwise.
 */
namespace HackerSpace
{
    using System;
    using UnityEngine;

    /// <summary>
    /// Serializable so the array shows in the inspector as action and stage pairs.
    /// </summary>
    [Serializable]
    public class ChooseYourHack
    {
        public HackFunctions HackFunction;
        public HackingOppotunityStrikeFrames HackingOppotunityStrikeFrame;
    }

    public class HackFunctionContainer : MonoBehaviour
    {
        public ChooseYourHack[] ChooseYourHacks;
        /// <summary>
        /// Set in Awake when no entry is tagged Update, so later changes to the array cannot turn
        /// Update handling back on.
        /// </summary>
        private bool _ignoreUpdate;

        void Awake()
        {
            bool containsUpdate = false;
            // Entries run in array order. An entry that disables its own GameObject stops Start
            // and Update from being called while the object stays inactive.
            for (var i = 0; i < ChooseYourHacks.Length; i++)
            {
                var hackFunction = ChooseYourHacks[i];

                if (hackFunction.HackingOppotunityStrikeFrame == HackingOppotunityStrikeFrames.Update)
                {
                    containsUpdate = true;
                }

                if (hackFunction.HackingOppotunityStrikeFrame != HackingOppotunityStrikeFrames.Awake)
                {
                    continue;
                }

                switch (hackFunction.HackFunction)
                {
                    case HackFunctions.SetLastSiblingIndex:
                        TomeOfHacks.SetAsLastSibling(transform);
                        break;
                    case HackFunctions.DisableGameObject:
                        TomeOfHacks.DisableGameObject(transform);
                        break;
                    case HackFunctions.EnableGameObject:
                        TomeOfHacks.EnableGameObject(transform);
                        break;
                    default:
                        // A HackFunctions value without a case throws, so each new member needs a
                        // case in all three switches.
                        throw new ArgumentOutOfRangeException();
                }
            }
            if (!containsUpdate)
            {
                _ignoreUpdate = true;
            }
        }

        // Use this for initialization
        void Start()
        {
            for (var i = 0; i < ChooseYourHacks.Length; i++)
            {
                var hackFunction = ChooseYourHacks[i];

                if (hackFunction.HackingOppotunityStrikeFrame != HackingOppotunityStrikeFrames.Start)
                {
                    continue;
                }

                switch (hackFunction.HackFunction)
                {
                    case HackFunctions.SetLastSiblingIndex:
                        TomeOfHacks.SetAsLastSibling(transform);
                        break;
                    case HackFunctions.DisableGameObject:
                        TomeOfHacks.DisableGameObject(transform);
                        break;
                    case HackFunctions.EnableGameObject:
                        TomeOfHacks.EnableGameObject(transform);
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        // Update is called once per frame
        void Update()
        {
            // Skips the per-frame scan when Awake found no Update entries.
            if (_ignoreUpdate)
                return;

            for (var i = 0; i < ChooseYourHacks.Length; i++)
            {
                var hackFunction = ChooseYourHacks[i];

                if (hackFunction.HackingOppotunityStrikeFrame != HackingOppotunityStrikeFrames.Update)
                {
                    continue;
                }

                switch (hackFunction.HackFunction)
                {
                    case HackFunctions.SetLastSiblingIndex:
                        TomeOfHacks.SetAsLastSibling(transform);
                        break;
                    case HackFunctions.DisableGameObject:
                        TomeOfHacks.DisableGameObject(transform);
                        break;
                    case HackFunctions.EnableGameObject:
                        TomeOfHacks.EnableGameObject(transform);
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }
    }

    /// <summary>
    /// Static wrappers shared by all three stages.
    /// </summary>
    public class TomeOfHacks
    {
        public static void SetAsLastSibling(Transform transform)
        {
            // Moves the transform to the end of its parent's child list; for UI under a Canvas,
            // this draws it above its siblings.
            transform.SetAsLastSibling();
        }

        public static void DisableGameObject(Transform transform)
        {
            // Once the object is inactive, its container's Update stops too, so an
            // EnableGameObject entry on the same object cannot undo this.
            transform.gameObject.SetActive(false);
        }

        public static void EnableGameObject(Transform transform)
        {
            transform.gameObject.SetActive(true);
        }
    }
}
