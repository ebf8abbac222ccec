// Stand-in for MarkUX's ViewAction and ActionData (outside Unity asset): a view event (Click, SelectionChanged, ...) with handlers that Trigger runs.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace MarkUX
{
    /// <summary>Data handed to action handlers; views derive their own kinds from it.</summary>
    public class ActionData
    {
    }

    public class ViewAction
    {
        private readonly List<Action<ActionData>> _handlers = new List<Action<ActionData>>();

        public ViewAction()
        {
        }

        public ViewAction(View source)
        {
            Source = source;
        }

        /// <summary>The view that owns the action and is passed to handlers that take a view.</summary>
        public View Source { get; internal set; }

        public void AddHandler(Action<ActionData> handler)
        {
            if (handler != null) _handlers.Add(handler);
        }

        /// <summary>
        /// Adds a method of the target by name, as markup does (Click="ButtonClick"). Each parameter gets the
        /// action data if its type fits, else the source view if that fits, else its default.
        /// </summary>
        public void AddHandler(object target, string methodName)
        {
            MethodInfo method = null;
            for (Type t = target.GetType(); t != null && method == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == methodName && !m.IsGenericMethodDefinition)
                    {
                        method = m;
                        break;
                    }
                }
            }
            if (method == null) throw new MissingMethodException(target.GetType().Name, methodName);
            ParameterInfo[] parameters = method.GetParameters();
            _handlers.Add(data =>
            {
                var args = new object[parameters.Length];
                for (int i = 0; i < parameters.Length; i++)
                {
                    Type p = parameters[i].ParameterType;
                    if (data != null && p.IsInstanceOfType(data)) args[i] = data;
                    else if (Source != null && p.IsInstanceOfType(Source)) args[i] = Source;
                    else args[i] = p.IsValueType ? Activator.CreateInstance(p) : null;
                }
                method.Invoke(target, args);
            });
        }

        /// <summary>
        /// Adds a method by name as the markup that declares the source view does (Click="ButtonClick"): the method of
        /// the view that markup belongs to, the nearest view above the source that has it.
        /// </summary>
        public void AddHandler(string methodName)
        {
            for (UnityEngine.Transform t = Source.transform.parent; t != null; t = t.parent)
            {
                foreach (View view in t.GetComponents<View>())
                {
                    if (!Array.Exists(view.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic), m => m.Name == methodName)) continue;
                    AddHandler(view, methodName);
                    return;
                }
            }
            throw new MissingMethodException("[MarkUX] No view above " + Source.name + " has a method " + methodName + ".");
        }

        public void RemoveAllHandlers()
        {
            _handlers.Clear();
        }

        /// <summary>Runs every handler in the order they were added.</summary>
        public void Trigger(ActionData data = null)
        {
            foreach (Action<ActionData> handler in _handlers.ToArray())
            {
                handler(data);
            }
        }
    }
}
