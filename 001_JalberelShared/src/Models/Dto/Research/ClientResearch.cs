/*
 * Holds the research tree as an ordered list of levels.
 */
using System.Collections.Generic;

namespace Jalberel.Shared.Models.Dto.Research {
    public class ClientResearch {
        public List<ClientResearchLevel> Levels;
    }
}
