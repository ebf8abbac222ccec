/*
 * Provides generic clamping for any IComparable<T> as extension methods.
 */
using System;

namespace Jalberel.Shared.Extensions
{
    public static class MathExtensions
    {
        /// <summary>
        /// min is checked first, so when min is greater than max, values below min return min:
        /// 5.Clamp(10, 3) gives 10, while 20.Clamp(10, 3) gives 3.
        /// </summary>
        public static T Clamp<T>(this T val, T min, T max) where T : IComparable<T>
        {
            if (val.CompareTo(min) < 0) return min;
            if (val.CompareTo(max) > 0) return max;
            return val;
        }

        public static T ClampMin<T>(this T val, T min) where T : IComparable<T>
        {
            if (val.CompareTo(min) < 0) return min;
            return val;
        }

        public static T ClampMax<T>(this T val, T max) where T : IComparable<T>
        {
            if (val.CompareTo(max) > 0) return max;
            return val;
        }
    }
}
