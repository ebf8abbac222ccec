/*
 * Wraps one research skill for the research tree view. Its status is read from
 * ResearchManager.Instance on every access rather than stored, and the prerequisite skill is
 * looked up in Globals.Research. Callers refresh the visible state by calling
 * UpdateCalculatedPoints, UpdateButtons, UpdateConnections and UpdateGlow after the research data
 * changes. Each Update method clears its flags first, so earlier calls leave no stale state
 * behind.
 */
namespace Assets.MarkUX.ViewModels.Models
{
    using Jalberel.Shared.Models.Shared;

    using global::MarkUX;
    using global::Jalberel.Shared;
    using global::Assets.Script.Game.Research;

    using System.Linq;

    using UnityEngine;

    public class ResearchSkillPresentation
    {
        public ResearchSkillPresentation(SharedResearchSkill skill)
        {
            Skill = skill;
            this.SpriteAlpha = 1.0f;
        }

        public SharedResearchSkill Skill;

        public string CalculatedPoints;

        public bool NormalButtonEnabled;

        public bool ActiveButtonEnabled;

        public bool DisabledButtonEnabled;

        public bool IsSelected;

        public bool IsResearching;

        public Margin UiOffset;

        public Sprite Sprite;

        public float SpriteAlpha;

        public bool ConnectionEnabled;

        public bool ConnectionDisabled;

        private SharedResearchStatus Status
        {
            get
            {
                // This can be null when the skill has no status yet; callers treat that as 0
                // points.
                return ResearchManager.Instance.GetStatusBySkillId(Skill.Id);
            }
        }

        public SharedResearchSkill Prerequisite
        {
            get
            {
                if (!Skill.PrerequisiteSkillId.HasValue)
                {
                    return null;
                }
                else
                {
                    // Looked up by prerequisite id in the global skill table.
                    return Globals.Research.Skills[Skill.PrerequisiteSkillId.Value];
                }
            }
        }

        public SharedResearchStatus PrerequisiteStatus
        {
            get
            {
                if (!Skill.PrerequisiteSkillId.HasValue)
                {
                    return null;
                }
                else
                {
                    // Null when no status exists for the prerequisite yet.
                    return ResearchManager.Instance.Status.FirstOrDefault(p => p.ResearchSkillId == Skill.PrerequisiteSkillId.Value);
                }
            }
        }

        public bool CanResearchSkill
        {
            get
            {
                // A skill is researchable when it has no prerequisite or the prerequisite has at
                // least one point.
                if (Skill.PrerequisiteSkillId == null || (PrerequisiteStatus != null && PrerequisiteStatus.Points > 0))
                {
                    return true;
                }

                return false;
            }
        }

        public void UpdateCalculatedPoints()
        {
            if (Status != null)
            {
                // Shows points out of the number of levels; 1 point with three level costs gives
                // "1/3".
                CalculatedPoints = Status.Points + "/" + Skill.CostsPerLevel.Count;
            }
            else
            {
                CalculatedPoints = "0/" + Skill.CostsPerLevel.Count;
            }
        }

        /// <summary>
        /// Exactly one of the three flags ends up true. Alpha is 0.9 when the skill is open and
        /// 0.33 when it is locked or its prerequisite has no points.
        /// </summary>
        public void UpdateButtons(bool levelLocked)
        {
            NormalButtonEnabled = false;
            ActiveButtonEnabled = false;
            DisabledButtonEnabled = false;

            if (!levelLocked && CanResearchSkill)
            {
                var points = Status != null ? Status.Points : 0;

                // Active once the skill has points, Normal while it is still at zero.
                if (points > 0)
                {
                    ActiveButtonEnabled = true;
                }
                else
                {
                    NormalButtonEnabled = true;
                }

                SpriteAlpha = 0.9f;
            }
            else
            {
                DisabledButtonEnabled = true;

                SpriteAlpha = 0.33f;
            }
        }

        public void UpdateConnections()
        {
            ConnectionEnabled = false;
            ConnectionDisabled = false;

            var points = PrerequisiteStatus != null ? PrerequisiteStatus.Points : 0;

            // A skill without a prerequisite leaves both flags false, so no connection is drawn.
            if (Prerequisite != null && points > 0)
            {
                ConnectionEnabled = true;
            }
            else if (Prerequisite != null)
            {
                ConnectionDisabled = true;
            }
        }

        public void UpdateGlow(bool glow)
        {
            IsResearching = glow;
        }
    }
}
