/*
 * Groups the skills of one research level and says whether the level is locked.
 */
using System.Collections.Generic;

namespace Jalberel.Shared.Models.Dto.Research {
    public class ClientResearchLevel {
        public bool Locked;
        public List<ClientResearchSkill> Skills;
    }
}
