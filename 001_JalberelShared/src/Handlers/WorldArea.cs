/*
 * Maps world coordinates to integer area cells of GameSettings.WorldAreaSize units, and maps a
 * cell back to its corner position.
 */
using System;
using Jalberel.Shared.Models.Util;

namespace Jalberel.Shared.Handlers {
    public static class WorldArea {
        public static Point GetArea(Point point) {
            return GetArea(point.X, point.Y);
        }

        /// <summary>
        /// Floor, not truncation, keeps negative coordinates in the right cell: with a size of 100,
        /// x = -1 gives area -1, not 0.
        /// </summary>
        public static Point GetArea(float x, float y) {
            var area = new Point((int) Math.Floor(x/GameSettings.WorldAreaSize),
                (int) Math.Floor(y/GameSettings.WorldAreaSize));
            return area;
        }

        /// <summary>
        /// Returns the corner of the area with the smallest coordinates.
        /// </summary>
        public static Point GetWorldPosition(Point area) {
            return new Point(area.X*GameSettings.WorldAreaSize, area.Y*GameSettings.WorldAreaSize);
        }
    }
}
