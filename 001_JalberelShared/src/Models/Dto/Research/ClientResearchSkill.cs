/*
 * Describes one research skill with its points, its per-level costs and descriptions, a
 * prerequisite skill and requirement text.
 */
using System.Collections.Generic;

namespace Jalberel.Shared.Models.Dto.Research {
    public class ClientResearchSkill {
        public int Id;
        public string Title;
        public int Points;
        public List<ClientResearchSkillLevel> SkillLevels;
        public ClientResearchSkill Prerequisite;
        public string RequirementText;
    }
}
