using System;

namespace Jalberel.Shared.Models.Util
{
    /// <summary>
    /// A tile position on the world grid; two points with the same X and Y are equal.
    /// </summary>
    public class Point
    {
        public int X;
        public int Y;

        public Point()
        {
        }

        public Point(int x, int y)
        {
            X = x;
            Y = y;
        }

        /// <summary>
        /// Straight-line distance in tiles, rounded down.
        /// </summary>
        public static int Distance(Point from, Point to)
        {
            long dx = to.X - from.X;
            long dy = to.Y - from.Y;
            return (int)Math.Sqrt(dx * dx + dy * dy);
        }

        public override bool Equals(object obj)
        {
            var other = obj as Point;
            return other != null && other.X == X && other.Y == Y;
        }

        public override int GetHashCode()
        {
            return (X * 397) ^ Y;
        }

        public static bool operator ==(Point a, Point b)
        {
            return ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b);
        }

        public static bool operator !=(Point a, Point b)
        {
            return !(a == b);
        }

        public override string ToString()
        {
            return string.Format("({0}, {1})", X, Y);
        }
    }
}
