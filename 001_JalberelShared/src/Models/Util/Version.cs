/*
 * Parses dotted version strings and orders them part by part: Major first, then Minor, then Build.
 */
using System;

namespace Jalberel.Shared.Models.Util
{
    /// <summary>
    /// A version such as "1.4.2": Major, Minor and Build.
    /// </summary>
    public class Version : IComparable<Version>
    {
        public int Major;
        public int Minor;
        public int Build;

        public Version()
        {
        }

        public Version(string version)
        {
            var parts = version.Split('.');
            // int.Parse throws FormatException when a part is not a number.
            Major = int.Parse(parts[0]);
            // Missing parts default to 0, so "2" parses as 2.0.0. Any parts after the third are
            // ignored.
            Minor = parts.Length > 1 ? int.Parse(parts[1]) : 0;
            Build = parts.Length > 2 ? int.Parse(parts[2]) : 0;
        }

        public int CompareTo(Version other)
        {
            if (Major != other.Major)
            {
                return Major.CompareTo(other.Major);
            }
            // For example, 1.2.9 < 1.3.0, because Minor decides before Build is looked at.
            return Minor != other.Minor ? Minor.CompareTo(other.Minor) : Build.CompareTo(other.Build);
        }

        public static bool operator <(Version a, Version b)
        {
            return a.CompareTo(b) < 0;
        }

        public static bool operator >(Version a, Version b)
        {
            return a.CompareTo(b) > 0;
        }

        public override string ToString()
        {
            // Always prints three parts, so a version parsed from "1.4" prints as "1.4.0".
            return string.Format("{0}.{1}.{2}", Major, Minor, Build);
        }
    }
}
