/*
 * Defines one research skill through lists indexed by level for text, costs, times and modifiers.
 */
using System.Collections.Generic;
using Jalberel.Shared.Handlers.Modifiers.Models;

namespace Jalberel.Shared.Models.Shared {

    /// <summary>
    /// A research skill; each point researched adds ModifierItemAtLevel[points] under ModifierKey.
    /// </summary>
    public class SharedResearchSkill {
        public int Id;
        public int TitleTextId;
        public List<int> DescriptionTextIdPerLevel;
        /// <summary>
        /// Each entry is the array of resources that one level costs.
        /// </summary>
        public List<SharedResource[]> CostsPerLevel;
        public List<int> ResearchTimePerLevel;
        public ModifierKey ModifierKey;
        public ModifierType ModifierType;
        public List<ModifierItem> ModifierItemAtLevel;
        /// <summary>
        /// Nullable; when it has no value, the skill names no prerequisite.
        /// </summary>
        public int? PrerequisiteSkillId;
        public int RequiredBuildingLevel;
    }
}
