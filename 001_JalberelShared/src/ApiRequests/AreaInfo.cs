/*
 * Pairs a map location with an integer time stamp.
 */
using Jalberel.Shared.Models.Util;

namespace Jalberel.Shared.ApiRequests
{
    public struct AreaInfo
    {
        public Point Location;

        public int TimeStamp;
    }
}
