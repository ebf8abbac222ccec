/*
 * Identifies where a modifier applies: an entity category, an id and a source. As a struct it is
 * copied by value, and ToString prints all three fields.
 */
using System;

namespace Jalberel.Shared.Handlers.Modifiers.Models
{
    public struct ModifierKey
    {
        public ModifierKeyEntityType Type;

        public int Id;

        public ModifierSource Source;

        public ModifierKey(ModifierKeyEntityType type, int id, ModifierSource source)
        {
            Type = type;
            Id = id;
            Source = source;
        }

        public override string ToString()
        {
            return string.Format("Type: {0}, Id: {1}, Source: {2}", Type, Id, Source);
        }
    }
}
