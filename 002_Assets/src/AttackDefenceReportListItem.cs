/*
 * Turns one attack report into the values a report row shows: attacker and defender names and
 * levels, a relative time and a new flag. The constructor does all the work once. It finds the
 * attacker and defender in the report's user table by the owner ids of the source and target
 * bases. Levels come from each user's XP through the game balance service.
 */
using Jalberel.Shared;
using Jalberel.Shared.Handlers;
using Jalberel.Shared.Models.Shared;
using Jalberel.Shared.Models.Shared.Attacks;
using Jalberel.Shared.Services;
using System.Linq;
using UnityEngine;

/// <summary>
/// Used for defence reports and attack reports
/// </summary>
public class AttackDefenceReportListItem
{
    public SharedAttackReport Report;

    public bool IsNewEnabled;

    public int DefenderLevel;
    public int AttackerLevel;

    public string TimeSinceCompletion;
    public string AttackerName;
    public string DefenderName;

    public AttackDefenceReportListItem(SharedAttackReport report, bool isRead)
    {
        Report = report;
        // The caller passes whether the report's linked message was read, so the row is flagged
        // new only while that message is unread.
        IsNewEnabled = !isRead;

        var defender = GetDefender();
        var attacker = GetAttacker();

        AttackerName = attacker.Name;
        DefenderName = defender.Name;

        DefenderLevel = GetUserLevel(GetDefender());
        AttackerLevel = GetUserLevel(GetAttacker());

        // The age is server time minus arrival time, truncated to int, and the shared formatter
        // renders it with "Now" as its fallback text.
        var timeDiff = (int)(Server.TimeStamp - report.AttackArrivalTime);
        TimeSinceCompletion = FormatTime.GetTwoMostSignificant(timeDiff, "Now");
    }

    AttackUser GetAttacker()
    {
        // The attacker is whoever owns the attack's source base; the defender is whoever owns the
        // target base.
        return Report.AttackContext.Users[Report.AttackContext.SourceBase.UserId];
    }

    AttackUser GetDefender()
    {
        AttackUser user = Report.AttackContext.Users[Report.AttackContext.TargetBase.UserId];
        if (user.Id == GameSettings.ZombieUserId) user.Name = LanguageManager.getText(2938); //if we have a zombie base we set the user name to Zombies
        return user;
    }

    int GetUserLevel(AttackUser user)
    {
        return ServiceLocator<IGameBalanceHandler>.Service.XpToLevel(user.Xp);
    }

    /// <summary>
    /// Returns an empty string when no alliance in the report's alliance list has the user's
    /// AllianceId; otherwise it returns that alliance's name.
    /// </summary>
    string GetAllianceName(AttackUser user, SharedAttackReport report)
    {
        var alliance = report.AttackContext.Alliances.FirstOrDefault(p => p.Id == user.AllianceId);
        if (alliance == null)
            return string.Empty;

        return alliance.Name;
    }
}
