/*
 * A base that stores resources and records a last-collection timestamp for each base id.
 */
using System.Collections.Generic;
using Jalberel.Shared.Models.Shared;

namespace Jalberel.Shared.Models.Dto {
    public class ClientResourceTile : ClientBase {
        public Dictionary<int, long> LastCollectedPerBase = new Dictionary<int, long>();
        public List<SharedResource> Storage = new List<SharedResource>();
    }
}
