// Stand-in for MarkUX's view field attributes (outside Unity asset): only the ones the game's scripts use.
using System;

namespace MarkUX
{
    /// <summary>Names a method of the view that runs whenever the field is set through SetValue or reported through SetChanged.</summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public sealed class ChangeHandlerAttribute : Attribute
    {
        public ChangeHandlerAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    /// <summary>Marks a view field that is assigned in code and never read from markup.</summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public sealed class NotSetFromXmlAttribute : Attribute
    {
    }
}
