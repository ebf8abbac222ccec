/*
 * Builds a fixed in-memory research tree for testing: twelve skills spread over five levels. Every
 * level is unlocked and every skill starts at zero points. Prerequisites are linked by object
 * reference, so they must be set before the skill is used in a level. Ids are assigned only at the
 * end, after the tree is complete. Each CreateData call builds a new graph, stores it in _data,
 * replacing any earlier one, and returns it. Apart from Id assignment nothing is computed; the
 * titles, costs and time strings are literal display data.
 */
namespace Assets.MarkUX.ViewModels.Models
{
    using Jalberel.Shared.Models.Dto.Research;
    using System.Linq;
    using System.Collections.Generic;
    using Jalberel.Shared;

    public class TestResearch
    {
        /// <summary>
        /// Holds the graph from the most recent CreateData call; it is null until the first call.
        /// </summary>
        private ClientResearch _data;

        public TestResearch()
        {
        }

        public ClientResearch CreateData()
        {
            // A root skill with no prerequisite and one level costing 1000 metal and 2000 mutagen,
            // the cost most skills here share.
            var skill0 = new ClientResearchSkill
            {
                Title = "Building hitpoints",
                Points = 0,
                RequirementText = "Requires: General Mansion",
                SkillLevels = new List<ClientResearchSkillLevel>()
                {
                    new ClientResearchSkillLevel
                    {
                        // Time is display text only and is not parsed anywhere in this method.
                        CostMetal = 1000,
                        CostMutagen = 2000,
                        Description = "Upgrade your buildings hitpoints by [10%]",
                        Time = "1D 23H"
                    }
                },
                Prerequisite = null
            };

            // A root skill in level 0; skill4 in level 1 depends on it.
            var skill1 = new ClientResearchSkill
            {
                Title = "Offensive Unit Hitpoints",
                Points = 0,
                RequirementText = "Requires: Barracks",
                SkillLevels = new List<ClientResearchSkillLevel>()
                {
                    new ClientResearchSkillLevel
                    {
                        CostMetal = 1000,
                        CostMutagen = 2000,
                        Description = "Upgrade your units hitpoints by [10%]",
                        Time = "1D 23H"
                    }
                },
                Prerequisite = null
            };

            // A root skill that no other skill depends on.
            var skill2 = new ClientResearchSkill
            {
                Title = "Offensive Unit Attack",
                Points = 0,
                RequirementText = "Requires: Barracks",
                SkillLevels = new List<ClientResearchSkillLevel>()
                {
                    new ClientResearchSkillLevel
                    {
                        CostMetal = 1000,
                        CostMutagen = 2000,
                        Description = "Upgrade your units attack and give them the edge in battle you need by [10%]",
                        Time = "1D 23H"                        
                    }
                },
                Prerequisite = null
            };

            // Depends on skill0 from level 0 and is itself the prerequisite of skill5, forming a
            // chain skill0, skill3, skill5 across three levels.
            var skill3 = new ClientResearchSkill
            {
                Title = "Boosted oil production",
                Points = 0,
                RequirementText = "Requires: Oil Pump",
                SkillLevels = new List<ClientResearchSkillLevel>()
                {
                    new ClientResearchSkillLevel
                    {
                        CostMetal = 1000,
                        CostMutagen = 2000,
                        Description = "Upgrade your oil production rate in your pumps by [5%]",
                        Time = "1D 23H"                        
                    }
                },
                Prerequisite = skill0
            };

            // Depends on skill1 from the level before it.
            var skill4 = new ClientResearchSkill
            {
                Title = "Boosted food production",
                Points = 0,
                RequirementText = "Requires: Farm",
                SkillLevels = new List<ClientResearchSkillLevel>()
                {
                    new ClientResearchSkillLevel
                    {
                        CostMetal = 1000,
                        CostMutagen = 2000,
                        Description = "Upgrade your food production rate in your farms by [5%]",
                        Time = "1D 23H"
                    }
                },
                Prerequisite = skill1
            };

            // The last link of the skill0, skill3, skill5 chain.
            var skill5 = new ClientResearchSkill
            {
                Title = "Earlier attack warnings",
                Points = 0,
                RequirementText = "Requires: Radar",
                SkillLevels = new List<ClientResearchSkillLevel>()
                {
                    new ClientResearchSkillLevel
                    {
                        CostMetal = 1000,
                        CostMutagen = 2000,
                        Description = "Upgrade your radar to detect incoming attacks by increasing it's range by [20%]",
                        Time = "1D 23H"
                    }
                },
                Prerequisite = skill3
            };

            // Another root skill, even though it sits in level 2.
            var skill6 = new ClientResearchSkill
            {
                Title = "Increase food storage",
                Points = 0,
                RequirementText = "Requires: Silo",
                SkillLevels = new List<ClientResearchSkillLevel>()
                {
                    new ClientResearchSkillLevel
                    {
                        CostMetal = 1000,
                        CostMutagen = 2000,
                        Description = "Upgrade your silo storage capacity by [20%]",
                        Time = "1D 23H"
                    }
                },
                Prerequisite = null
            };

            // Another root skill in level 2.
            var skill7 = new ClientResearchSkill
            {
                Title = "Increase oil storage",
                Points = 0,
                RequirementText = "Requires: Oil tank",
                SkillLevels = new List<ClientResearchSkillLevel>()
                {
                    new ClientResearchSkillLevel
                    {
                        CostMetal = 1000,
                        CostMutagen = 2000,
                        Description = "Upgrade your oil tank storage capacity by [20%]",
                        Time = "1D 23H"
                    }
                },
                Prerequisite = null
            };

            // The only skill in level 3; skill9 in level 4 depends on it.
            var skill8 = new ClientResearchSkill
            {
                Title = "Boost morale",
                Points = 0,
                RequirementText = "Requires: Farm Level Max",
                SkillLevels = new List<ClientResearchSkillLevel>()
                {
                    new ClientResearchSkillLevel
                    {
                        CostMetal = 1000,
                        CostMutagen = 2000,
                        Description = "Give your civilians a morale boost",
                        Time = "1D 23H"
                    }
                },
                Prerequisite = null
            };

            // The Prerequisite link is skill8. It is set separately from RequirementText, which is
            // free text and is not checked against it.
            var skill9 = new ClientResearchSkill
            {
                Title = "Upgrade Building Hitpoints",
                Points = 0,
                RequirementText = "Requires: General Mansion, <Upgrade Building Hitpoints>",
                SkillLevels = new List<ClientResearchSkillLevel>()
                {
                    new ClientResearchSkillLevel
                    {
                        CostMetal = 1000,
                        CostMutagen = 2000,
                        Description = "Upgrade your buildings hitpoints by [50%]",
                        Time = "1D 23H"
                    }
                },
                Prerequisite = skill8
            };

            // The only single-level skill with a different cost, 5000 metal and 8500 mutagen.
            var skill10 = new ClientResearchSkill
            {
                Title = "Haircut",
                Points = 0,
                RequirementText = "Requires: General",
                SkillLevels = new List<ClientResearchSkillLevel>()
                {
                    new ClientResearchSkillLevel
                    {
                        CostMetal = 5000,
                        CostMutagen = 8500,
                        Description = "Give your general a nice haircut",
                        Time = "1D 23H"
                    }
                },
                Prerequisite = null
            };

            // The only skill with two levels. The list order gives the level order, so the second
            // level costs 3000 metal and 4000 mutagen and shows "2D 10H".
            var skill11 = new ClientResearchSkill
            {
                Title = "Faster construction",
                Points = 0,
                RequirementText = "Requires: Living Quarters",
                SkillLevels = new List<ClientResearchSkillLevel>()
                {
                    new ClientResearchSkillLevel
                    {
                        CostMetal = 1000,
                        CostMutagen = 2000,
                        Description = "Increase the speed at which buildings are constructed",
                        Time = "1D 23H"
                    },
                    new ClientResearchSkillLevel
                    {
                        CostMetal = 3000,
                        CostMutagen = 4000,
                        Description = "Increase the speed (even more) at which buildings are constructed",
                        Time = "2D 10H"
                    }
                },
                Prerequisite = null
            };

            // Level 0 holds the three skills that get ids 1 to 3.
            var level0 = new ClientResearchLevel
            {
                Locked = false,
                Skills = new List<ClientResearchSkill>() 
                { 
                    skill0, skill1, skill2
                }
            };

            // Level 1 holds skill3 and skill4, which get ids 4 and 5.
            var level1 = new ClientResearchLevel
            {
                Locked = false,
                Skills = new List<ClientResearchSkill>() 
                { 
                    skill3, skill4
                }
            };

            // Level 2 holds skill5, skill6 and skill7, which get ids 6 to 8.
            var level2 = new ClientResearchLevel
            {
                Locked = false,
                Skills = new List<ClientResearchSkill>() 
                { 
                    skill5, skill6, skill7
                }
            };

            // Level 3 holds only skill8, which gets id 9.
            var level3 = new ClientResearchLevel
            {
                Locked = false,
                Skills = new List<ClientResearchSkill>() 
                { 
                    skill8
                }
            };

            // Level 4 holds skill9, skill10 and skill11, which get ids 10 to 12.
            var level4 = new ClientResearchLevel
            {
                Locked = false,
                Skills = new List<ClientResearchSkill>() 
                { 
                    skill9, skill10, skill11
                }
            };

            _data = new ClientResearch
            {
                Levels = new List<ClientResearchLevel>()
                {
                    level0, level1, level2, level3, level4
                }                
            };

            // Flattens level by level in list order, so the ids follow the level layout above.
            var allSkills = _data.Levels.SelectMany(p => p.Skills).ToList();

            for (int index = 0; index < allSkills.Count; index++)
            {
                // Ids are 1-based and sequential. Prerequisites point to objects, so changing ids
                // here leaves those links intact.
                allSkills[index].Id = index + 1;
            }

            return _data;
        }
    }
}
