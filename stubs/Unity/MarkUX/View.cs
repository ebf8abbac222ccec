// Stand-in for MarkUX's View (outside Unity asset): the base of every MarkUX view, with its layout fields, activation and SetValue/SetChanged.
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;
using UnityEngine;

namespace MarkUX
{
    public class View : MonoBehaviour
    {
        /// <summary>Pixels in one element unit.</summary>
        public const float ElementPixels = 10f;

        public string Id;
        public string Name;

        /// <summary>Whether the view is shown; setting it through SetValue also (de)activates the GameObject.</summary>
        public bool Enabled = true;
        public float Alpha = 1f;
        public Vector3 Scale = Vector3.one;

        /// <summary>Null means the view fills its parent.</summary>
        public ElementSize Width;
        public ElementSize Height;
        public Margin Offset = new Margin();

        /// <summary>While false, layout leaves the RectTransform alone (tweens move it instead).</summary>
        public bool UpdateRectTransform = true;

        private bool _initialized;

        /// <summary>Other views' bindings to this view's fields (markup's {Field}), by field name.</summary>
        [NonSerialized]
        private readonly List<KeyValuePair<string, Action>> _bindings =
            new List<KeyValuePair<string, Action>>();

        public View()
        {
            // Every ViewAction field gets its action object, owned by this view.
            for (Type t = GetType(); t != null && t != typeof(View); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.FieldType == typeof(ViewAction) && f.GetValue(this) == null)
                    {
                        f.SetValue(this, new ViewAction(this));
                    }
                }
            }
        }

        public virtual float ActualWidth => Measure(Width, true);

        public virtual float ActualHeight => Measure(Height, false);

        /// <summary>Runs once, when the views under a ViewPresenter are initialized.</summary>
        public virtual void Initialize()
        {
        }

        /// <summary>Recomputes the view's layout after a layout field changed.</summary>
        public virtual void UpdateLayout()
        {
        }

        /// <summary>Lets this view and every view below it update their layout from their current field values.</summary>
        public void UpdateViews()
        {
            foreach (View v in GetComponentsInChildren<View>(true))
            {
                v.UpdateLayout();
            }
        }

        /// <summary>Initializes this view and the views below it, deepest first, then lays them out.</summary>
        public void InitializeViews()
        {
            View[] views = GetComponentsInChildren<View>(true);
            for (int i = views.Length - 1; i >= 0; i--)
            {
                if (views[i]._initialized) continue;
                views[i]._initialized = true;
                views[i].Initialize();
            }
            for (int i = views.Length - 1; i >= 0; i--)
            {
                views[i].UpdateLayout();
            }
        }

        public void Activate(bool animate = false)
        {
            SetEnabled(true);
        }

        public void Deactivate(bool animate = false)
        {
            SetEnabled(false);
        }

        /// <summary>
        /// Sets the field named by the expression (a path such as () => Label.Text) on this view, converting the value
        /// to the field's type, and runs the field's change handler.
        /// </summary>
        public void SetValue<T>(Expression<Func<T>> field, object value)
        {
            ViewFieldPath.Set(this, field, value);
        }

        /// <summary>Reports that the field named by the expression changed in place (e.g. a list was refilled).</summary>
        public void SetChanged<T>(Expression<Func<T>> field)
        {
            ViewFieldPath.Changed(this, field);
        }

        /// <summary>Binds to the field as markup's {Field} does: the action runs each time the field is set or reported changed.</summary>
        public void AddBinding(string field, Action changed)
        {
            _bindings.Add(new KeyValuePair<string, Action>(field, changed));
        }

        internal void FieldChanged(MemberInfo member)
        {
            if (member.Name == nameof(Enabled) && member.DeclaringType == typeof(View))
            {
                SetEnabled(Enabled);
            }
            foreach (var binding in _bindings.ToArray())
            {
                if (binding.Key == member.Name) binding.Value();
            }
            var handler = member.GetCustomAttribute<ChangeHandlerAttribute>(true);
            if (handler == null) return;
            MethodInfo method = FindMethod(GetType(), handler.Name);
            if (method == null)
            {
                Debug.LogError("[MarkUX] " + GetType().Name + " has no change handler method " + handler.Name + ".");
                return;
            }
            method.Invoke(this, null);
        }

        private void SetEnabled(bool value)
        {
            Enabled = value;
            if ((object)gameObject != null && gameObject.activeSelf != value)
            {
                gameObject.SetActive(value);
            }
        }

        private float Measure(ElementSize size, bool horizontal)
        {
            float parent = ParentPixels(horizontal);
            return size == null ? parent : size.ToPixels(parent);
        }

        private float ParentPixels(bool horizontal)
        {
            for (Transform t = transform != null ? transform.parent : null; t != null; t = t.parent)
            {
                View v = t.GetComponent<View>();
                if (v != null) return horizontal ? v.ActualWidth : v.ActualHeight;
            }
            return horizontal ? Screen.width : Screen.height;
        }

        private static MethodInfo FindMethod(Type type, string name)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m != null) return m;
            }
            return null;
        }
    }
}
