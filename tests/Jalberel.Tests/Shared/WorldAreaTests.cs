/*
 * Checks the world's grid of 100-unit areas: GetArea floors each coordinate divided by 100, so
 * -0.5 lands in area -1 and 99 in area 0, and GetWorldPosition turns area (-2, 3) into corner
 * (-200, 300).
 */
using Jalberel.Shared.Handlers;
using Jalberel.Shared.Models.Util;
using Xunit;

namespace Jalberel.Tests.Shared
{
    public class WorldAreaTests
    {
        [Theory]
        [InlineData(0, 0, 0, 0)]
        [InlineData(99, 100, 0, 1)]
        [InlineData(-1, -100, -1, -1)]
        [InlineData(-101, 250.5f, -2, 2)]
        [InlineData(-0.5f, 0.5f, -1, 0)]
        public void AreaFloorsCoordinates(float x, float y, int areaX, int areaY)
        {
            Assert.Equal(new Point(areaX, areaY), WorldArea.GetArea(x, y));
        }

        [Fact]
        public void WorldPositionIsTheAreaCorner()
        {
            Assert.Equal(new Point(-200, 300), WorldArea.GetWorldPosition(new Point(-2, 3)));
        }
    }
}
