/*
 * Gives one skill level's metal and mutagen costs, which default to 0, with time and description
 * text.
 */
namespace Jalberel.Shared.Models.Dto.Research {
    public class ClientResearchSkillLevel {
        public int CostMetal = 0;
        public int CostMutagen = 0;
        public string Time;
        public string Description;
    }
}
