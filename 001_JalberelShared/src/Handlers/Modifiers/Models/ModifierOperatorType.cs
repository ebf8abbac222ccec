/*
 * How a modifier is applied; Multiply, at 0, is the only member.
 */
namespace Jalberel.Shared.Handlers.Modifiers.Models
{
    public enum ModifierOperatorType
    {
        Multiply = 0
    }
}
