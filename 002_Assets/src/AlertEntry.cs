/*
 * Holds one HUD alert's duration, text and type; equality and hashing use only Text, so two alerts
 * with the same text but a different type or duration count as equal.
 */
using UnityEngine;

public class AlertEntry {
    [HideInInspector]
    public int Duration;
    [HideInInspector]
    public string Text;
    [HideInInspector]
    public HudAlertType Type;

    protected bool Equals(AlertEntry other) {
        if (Text.Equals(other.Text))
            return true;
        return false;
    }

    public override bool Equals(object obj) {
        if (ReferenceEquals(null, obj)) return false;
        if (ReferenceEquals(this, obj)) return true;
        if (obj.GetType() != GetType()) return false;
        return Equals((AlertEntry)obj);
    }

    public override int GetHashCode() {
        return Text.GetHashCode();
    }
}
