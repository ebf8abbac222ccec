/*
 * An obstacle type with a size in tiles and costs. Xp is twice the tile area, so 3 by 2 tiles
 * gives 12.
 */
namespace Jalberel.Shared.Models.Shared {
    public class SharedObstacle : SharedGameObject {
        public int TilesX;
        public int TilesY;
        public SharedResource[] Costs;

        public int Xp { get { return TilesX * TilesY * 2; } }

    }
}
