/*
 * Where a modifier comes from: research, a card, or None.
 */
namespace Jalberel.Shared.Handlers.Modifiers.Models
{
    public enum ModifierSource
    {
        None = 0,
        Research = 1,
        Card = 2
    }
}
