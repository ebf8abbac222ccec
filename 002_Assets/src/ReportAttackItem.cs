/*
 * Holds a character sprite and a count label, both hidden from the Unity inspector.
 */
using UnityEngine;

public class ReportAttackItem : MonoBehaviour {

    [HideInInspector]
    public UISprite Character;
    [HideInInspector]
    public TMPro.TextMeshPro Count;
}
