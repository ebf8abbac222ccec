namespace Jalberel.Shared.Models.Util
{
    /// <summary>
    /// A range of values from Min to Max, such as the amount a reward may give.
    /// </summary>
    public class Span
    {
        public float Min;
        public float Max;

        public Span()
        {
        }

        public Span(float min, float max)
        {
            Min = min;
            Max = max;
        }
    }
}
