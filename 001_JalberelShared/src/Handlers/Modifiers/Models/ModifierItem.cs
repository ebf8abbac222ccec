/*
 * Represents one modifier: an operator and a float operand applied to a value, with multiplication
 * as the default operator.
 */
using System;

namespace Jalberel.Shared.Handlers.Modifiers.Models
{
    public class ModifierItem
    {
        public ModifierOperatorType ModifierOperatorType;
        public float Value;

        public ModifierItem()
        {
            ModifierOperatorType = ModifierOperatorType.Multiply;
        }

        /// <summary>
        /// Only Multiply is handled and any other operator throws NotImplementedException; with
        /// Value 1.5, Calculate(20) returns 30.
        /// </summary>
        public float Calculate(float originalValue)
        {
            switch (ModifierOperatorType)
            {
                case ModifierOperatorType.Multiply:
                    return originalValue * Value;
            }
            throw new NotImplementedException();
        }

        public override string ToString()
        {
            return string.Format("Type: {0}, Value: {1}", ModifierOperatorType, Value);
        }
    }
}
