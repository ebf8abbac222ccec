/*
 * Modifiers are registered against a ModifierKey plus ModifierType pair. Calculate then applies
 * whatever matches that pair to an original value and returns a ModifierResult.
 */
using Jalberel.Shared.Handlers.Modifiers.Models;

namespace Jalberel.Shared.Handlers.Modifiers
{
    public interface IModifierHandler
    {
        void Add(ModifierKey key, ModifierType type, ModifierItem item);

        void AddOrUpdate(ModifierKey key, ModifierType type, ModifierItem item);

        bool ContainsKey(ModifierKey key);

        bool ContainsModifierType(ModifierKey key, ModifierType type);

        ModifierResult Calculate(ModifierKey key, ModifierType type, float originalValue);

        string GetDebugInfo();
    }
}
