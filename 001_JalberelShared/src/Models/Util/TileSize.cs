namespace Jalberel.Shared.Models.Util
{
    /// <summary>
    /// The footprint of an object in tiles.
    /// </summary>
    public struct TileSize
    {
        public int X;
        public int Y;

        public TileSize(int x, int y)
        {
            X = x;
            Y = y;
        }
    }
}
