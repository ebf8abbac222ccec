/*
 * A content view that holds a template GameObject, which is never set from XML, and an overridable
 * view type.
 */
namespace MarkUX
{
    using System;
    using UnityEngine;

    public class TemplateView : ContentView
    {
        [NotSetFromXml]
        public GameObject Template;
        
        public virtual Type GetTemplateViewType () { return typeof (View); }
    }
}
