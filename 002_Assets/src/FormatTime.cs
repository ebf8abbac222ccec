/*
 * Static helpers that turn a number of seconds into short duration text such as "1d 1h" or "2h
 * 5m". One helper also uses localized text from LanguageManager for its zero case and its
 * surrounding template.
 */
using System;
using UnityEngine;

public class FormatTime : MonoBehaviour
{
    /// <summary>
    /// Shows the largest nonzero unit plus the next unit if that is nonzero, so smaller units are
    /// dropped: 90061 s (1d 1h 1m 1s) gives "1d 1h".
    /// </summary>
    public static string GetTwoMostSignificant(int seconds, string zeroValue = "Now")
    {
        string time = string.Empty;
        TimeSpan t = new TimeSpan(0, 0, 0, seconds);

        if (t.Days > 0)
        {
            time += t.Days + "d"; //day
            if (t.Hours != 0)
                time += " " + t.Hours + "h"; //hour
        }
        else if (t.Hours > 0)
        {
            time += t.Hours + "h"; //hour
            if (t.Minutes != 0)
                time += " " + t.Minutes + "m"; //minut
        }
        else if (t.Minutes > 0)
        {
            time += t.Minutes + "m"; //minut
            if (t.Seconds != 0)
                time += " " + t.Seconds + "s"; //second
        }
        else if (t.Seconds > 0)
            time += t.Seconds + "s"; //second

        // Checked after the string is built; zero or negative input returns zeroValue, because
        // none of the branches above fire for it.
        if (seconds <= 0)
            return zeroValue;
        return time;
    }

	/// <summary>
	/// Hours are not folded into days, and seconds are always appended even when zero: 3600 gives
	/// "1h 0s".
	/// </summary>
	public static string format1(double total)
    {
        int seconds = (int)(total % 60);
        int minutes = Mathf.FloorToInt((float)(total % 3600 / 60));
        int hours = Mathf.FloorToInt((float)(total / 3600));

        return (hours > 0 ? hours + "h " : string.Empty) + (minutes > 0 ? minutes + "m " : string.Empty)
                                                          + (seconds >= 0 ? seconds + "s" : string.Empty);
	}

    /// <summary>
    /// Under one minute in total returns localized text 296. Otherwise days, hours and minutes go
    /// into a localized format string: 3661 gives "1h 1m " with a trailing space.
    /// </summary>
    public static string format2(long total)
    {
        int days = Mathf.FloorToInt(total / 86400f);
        int hours = Mathf.FloorToInt(total / 3600f) - 24 * days;
        long remainingS = total % 3600L;
        int minutes = Mathf.FloorToInt(remainingS / 60f);
        if (((days == 0) && (hours == 0)) && (minutes == 0))
        {
            return LanguageManager.getText(296);
        }
        string str = string.Empty;
        if (days >= 1)
        {
            str = str + days + "d ";
        }
        if (hours >= 1)
        {
            str = str + hours + "h ";
        }
        if (minutes >= 1)
        {
            str = str + minutes + "m ";
        }
        return string.Format(LanguageManager.getText(0x129), str);
    }
}
