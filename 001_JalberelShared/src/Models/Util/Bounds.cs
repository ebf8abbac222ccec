namespace Jalberel.Shared.Models.Util
{
    /// <summary>
    /// A rectangle of tiles on the world grid; Min and Max are both inside it.
    /// </summary>
    public class Bounds
    {
        public Point Min;
        public Point Max;

        public Bounds()
        {
            Min = new Point();
            Max = new Point();
        }

        public Bounds(Point min, Point max)
        {
            Min = min;
            Max = max;
        }

        /// <summary>
        /// A square of size tiles whose lower corner is (x, y).
        /// </summary>
        public Bounds(int x, int y, int size) : this(x, y, new TileSize(size, size))
        {
        }

        public Bounds(int x, int y, TileSize size)
        {
            Min = new Point(x, y);
            Max = new Point(x + size.X - 1, y + size.Y - 1);
        }

        public Point Center
        {
            get { return new Point((Min.X + Max.X) / 2, (Min.Y + Max.Y) / 2); }
        }

        public Bounds Clone()
        {
            return new Bounds(new Point(Min.X, Min.Y), new Point(Max.X, Max.Y));
        }

        /// <summary>
        /// Grows the rectangle by the given number of tiles on every side.
        /// </summary>
        public void AddTiles(int tiles)
        {
            Min = new Point(Min.X - tiles, Min.Y - tiles);
            Max = new Point(Max.X + tiles, Max.Y + tiles);
        }

        public bool Contains(Point point)
        {
            return point.X >= Min.X && point.X <= Max.X && point.Y >= Min.Y && point.Y <= Max.Y;
        }

        public bool Contains(Bounds other)
        {
            return Contains(other.Min) && Contains(other.Max);
        }

        public bool Intersects(Bounds other)
        {
            return Min.X <= other.Max.X && other.Min.X <= Max.X && Min.Y <= other.Max.Y && other.Min.Y <= Max.Y;
        }

        public override string ToString()
        {
            return string.Format("{0}-{1}", Min, Max);
        }
    }
}
