/*
 * Stores modifiers per key and modifier type and applies them in sequence to a base value. Entries
 * are built up through Add or AddOrUpdate; Calculate then folds the value through the stored list
 * for that key and type, and the contains checks and debug text read the same nested dictionaries.
 */
using System.Collections.Generic;
using System.Text;
using Jalberel.Shared.Handlers.Modifiers.Models;

namespace Jalberel.Shared.Handlers.Modifiers
{
    public class ModifierHandler : IModifierHandler
    {
        /// <summary>
        /// Maps each key to its ModifierItems, whose Modifiers dictionary holds one ordered list
        /// per ModifierType.
        /// </summary>
        private readonly Dictionary<ModifierKey, ModifierItems> items = new Dictionary<ModifierKey, ModifierItems>();

        /// <summary>
        /// Each modifier receives the previous modifier's result, in insertion order, so the order
        /// of Add calls can change the outcome. A missing key or type leaves the value unchanged,
        /// with Difference 0.
        /// </summary>
        public ModifierResult Calculate(ModifierKey key, ModifierType type, float originalValue)
        {
            var data = new ModifierResult
            {
                OriginalValue = originalValue,
                ResultValue = originalValue
            };

            if (items.ContainsKey(key))
            {
                var item = items[key];
                if (item.Modifiers.ContainsKey(type))
                {
                    var modifiers = item.Modifiers[type];
                    for (var i = 0; i < modifiers.Count; i++)
                    {
                        var modifier = modifiers[i];
                        data.ResultValue = modifier.Calculate(data.ResultValue);
                    }
                }
            }

            data.Difference = data.ResultValue - data.OriginalValue;
            return data;
        }

        public string GetDebugInfo()
        {
            var sb = new StringBuilder();
            sb.AppendLine("Total items: " + items.Count);
            foreach (var item in items)
            {
                sb.AppendLine($"Item.Key: {item.Key}");

                foreach (var modifiers in item.Value.Modifiers)
                {
                    sb.AppendLine($"Modifier.Key: {modifiers.Key}, Modifier.Value.Count: {modifiers.Value.Count}");
                    foreach (var value in modifiers.Value)
                    {
                        
                        sb.AppendLine($"ModifierItem.Value: {value.Value}");
                    }
                }
                sb.AppendLine("--------------------------------");
            }
            return sb.ToString();
        }

        /// <summary>
        /// Appends to the list rather than replacing it, so repeated calls stack extra modifiers of
        /// the same type.
        /// </summary>
        public void Add(ModifierKey key, ModifierType type, ModifierItem item)
        {
            if (!items.ContainsKey(key))
            {
                items.Add(key, new ModifierItems());
            }
            var modifier = items[key];
            if (!modifier.Modifiers.ContainsKey(type))
            {
                modifier.Modifiers.Add(type, new List<ModifierItem>());
            }
            modifier.Modifiers[type].Add(item);
        }

        /// <summary>
        /// Removing the type drops every modifier of that type for the key, so afterwards only this
        /// item remains for it.
        /// </summary>
        public void AddOrUpdate(ModifierKey key, ModifierType type, ModifierItem item)
        {
            if (ContainsModifierType(key, type))
            {
                items[key].Modifiers.Remove(type);
            }
            Add(key, type, item);
        }

        public bool ContainsKey(ModifierKey key)
        {
            return items.ContainsKey(key);
        }

        public bool ContainsModifierType(ModifierKey key, ModifierType type)
        {
            if (ContainsKey(key))
            {
                return items[key].Modifiers.ContainsKey(type);
            }
            return false;
        }
    }
}
