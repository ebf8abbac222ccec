using Jalberel.Shared.Models.Util;
using Xunit;

namespace Jalberel.Tests.Shared
{
    public class SmokeTests
    {
        [Fact]
        public void PointsWithSameCoordinatesAreEqual()
        {
            Assert.Equal(new Point(1, 2), new Point(1, 2));
        }
    }
}
