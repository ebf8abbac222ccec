/*
 * Sorts a report into attack or defence by comparing its source base with the current base held by
 * the World singleton.
 */
using Jalberel.Shared.Models.Shared;

namespace Assets.Script.Extension_methods
{
    public static class SharedAttackReportExtension
    {
        public static bool IsAttackReport(this SharedAttackReport report)
        {
            return report.AttackContext.SourceBase.Id == World.Instance.CurrentBase.Id;
        }

        public static bool IsDefenceReport(this SharedAttackReport report)
        {
            // This is the exact negation of IsAttackReport, so every report is one or the other.
            return report.AttackContext.SourceBase.Id != World.Instance.CurrentBase.Id;
        }
    }
}
