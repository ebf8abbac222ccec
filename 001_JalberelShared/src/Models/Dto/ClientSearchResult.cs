/*
 * Groups the users, alliances and bases returned by one search.
 */
using System.Collections.Generic;

namespace Jalberel.Shared.Models.Dto {
    public class ClientSearchResult {
        public List<ClientUser> Users;
        public List<ClientAlliance> Alliances;
        public List<ClientBase> Bases;
    }
}
