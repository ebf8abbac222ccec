/*
 * Copies a Point's X and Y into a Unity Vector2.
 */
using UnityEngine;
using Jalberel.Shared.Models.Util;

public static class PointExtension
{
    public static Vector2 ToVector2(this Point point)
    {
        return new Vector2(point.X, point.Y);
    }
}
