/*
 * Builds Unity colors from 0–255 channel values, given directly or parsed from a comma-separated
 * string.
 */
using UnityEngine;

public static class ColorHelper
{
    /// <summary>
    /// Scales each channel by 1/255 with alpha 1; for example, (255, 128, 0) gives about (1, 0.502,
    /// 0).
    /// </summary>
    public static Color Get(int r, int g, int b)
    {
        var rF = r != 0 ? r / 255f : 0f;
        var gF = g != 0 ? g / 255f : 0f;
        var bF = b != 0 ? b / 255f : 0f;

        return new Color(rF, gF, bF);
    }

    public static Color? Convert(string input)
    {
        try
        {
            if (!string.IsNullOrEmpty(input))
            {
                // Empty parts are dropped, so "10,,20,30" reads as 10, 20, 30. Fewer than three
                // numbers or a non-integer makes the catch return null, and parts after the third
                // are ignored.
                var split = input.Split(new[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);
                int r = int.Parse(split[0]);
                int g = int.Parse(split[1]);
                int b = int.Parse(split[2]);

                return Get(r, g, b);
            }
            return null;
        }
        catch
        {
            return null;
        }
    }

}
