using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.Tutorial.Scripts
{
    /// <summary>
    /// What a mirrored button covers and what a tap on it runs.
    /// </summary>
    public class MirroredButtonSettings
    {
        public ActionSourceCamera SourceCamera;

        /// <summary>
        /// The object whose on-screen area the button covers.
        /// </summary>
        public GameObject TargetRendererObject;

        /// <summary>
        /// The object whose button is run; when null, TargetRendererObject is used.
        /// </summary>
        public GameObject TargetButtonObject;

        /// <summary>
        /// When true, a tap also runs the target's NGUI UIButton click.
        /// </summary>
        public bool RunNguiButton;

        /// <summary>
        /// Run in list order after the NGUI click.
        /// </summary>
        public List<UnityAction> AppendedActions = new List<UnityAction>();

        public UnityAction OnPointerDownAction;
        public UnityAction OnPointerUpAction;
    }
}
