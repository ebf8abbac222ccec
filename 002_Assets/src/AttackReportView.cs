/*
 * Keeps the attack report passed to SetData; a value of another type makes the cast throw.
 */
using Assets.Script.Game.Managers;
using Jalberel.Shared.Models.Shared;
using UnityEngine;

public class AttackReportView : CustomView
{
    private SharedAttackReport report;
    public override void SetData(object data)
    {
        report = (SharedAttackReport) data;
    }
}
