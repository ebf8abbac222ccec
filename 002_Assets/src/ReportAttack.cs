/*
 * Holds inspector-assigned references for an attack report display: level, player and alliance
 * names, time, oil, and a revenge button.
 */
using UnityEngine;

public class ReportAttack : MonoBehaviour
{
    public TMPro.TextMeshPro level;
    public TMPro.TextMeshPro playerName;
    public TMPro.TextMeshPro allianceName;
    public TMPro.TextMeshPro time;
    public TMPro.TextMeshPro oil;

    public Button revenge;
}
