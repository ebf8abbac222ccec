/*
 * Groups modifier items by ModifierType; the constructor creates an empty dictionary so Modifiers
 * starts out non-null.
 */
using System.Collections.Generic;

namespace Jalberel.Shared.Handlers.Modifiers.Models
{
    public class ModifierItems
    {
        public Dictionary<ModifierType, List<ModifierItem>> Modifiers;

        public ModifierItems()
        {
            Modifiers = new Dictionary<ModifierType, List<ModifierItem>>();
        }
    }
}
