/*
 * Holds an original value, the value after modifiers and their difference; nothing here computes
 * them, and ToString only formats them.
 */
namespace Jalberel.Shared.Handlers.Modifiers.Models
{
    public struct ModifierResult
    {
        public float OriginalValue;
        public float ResultValue;
        public float Difference;

        public override string ToString()
        {
            return string.Format("Original: {0}, Result: {1}, Difference: {2}", OriginalValue, ResultValue, Difference);
        }
    }
}
