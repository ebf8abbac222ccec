// Stand-in for BestHTTP.Extensions header-parsing helpers (outside Unity asset): only what the
// game's WWWAuthenticateHeaderParser calls. Plain static methods, not extension methods.
using System;
using System.Collections.Generic;

namespace BestHTTP.Extensions
{
    public static class Extensions
    {
        /// <summary>
        /// The number the text holds, or the default when it holds none.
        /// </summary>
        public static int ToInt32(this string str, int defaultValue = 0)
        {
            int result;
            return int.TryParse(str, out result) ? result : defaultValue;
        }

        public static string TrimAndLower(string str)
        {
            return str == null ? null : str.Trim().ToLowerInvariant();
        }

        /// <summary>Reads up to the block character and moves past it.</summary>
        public static string Read(string str, ref int pos, char block, bool needResult = true)
        {
            return Read(str, ref pos, ch => ch != block, needResult, true);
        }

        /// <summary>Reads while the predicate holds; pos stops on the first character that fails it.</summary>
        public static string Read(string str, ref int pos, Func<char, bool> block, bool needResult = true)
        {
            return Read(str, ref pos, block, needResult, false);
        }

        public static void SkipWhiteSpace(string str, ref int pos)
        {
            while (pos < str.Length && char.IsWhiteSpace(str[pos]))
            {
                pos++;
            }
        }

        /// <summary>
        /// Reads a value that may be in double quotes, then moves past the next comma.
        /// Returns null when nothing is left.
        /// </summary>
        public static string ReadPossibleQuotedText(string str, ref int pos)
        {
            if (pos >= str.Length)
            {
                return null;
            }

            string result;
            if (str[pos] == '"')
            {
                pos++;
                result = Read(str, ref pos, '"', true);
                Read(str, ref pos, ',', false);
            }
            else
            {
                result = Read(str, ref pos, ',', true).Trim();
            }

            return result;
        }

        private static string Read(string str, ref int pos, Func<char, bool> keepReading, bool needResult, bool skipStop)
        {
            int start = pos;
            while (pos < str.Length && keepReading(str[pos]))
            {
                pos++;
            }

            string result = needResult ? str.Substring(start, pos - start) : null;
            if (skipStop && pos < str.Length)
            {
                pos++;
            }

            return result;
        }
    }

    /// <summary>One header entry: a key and an optional value.</summary>
    public class HeaderValue
    {
        public HeaderValue(string key)
        {
            Key = key;
        }

        public string Key { get; set; }

        public string Value { get; set; }
    }

    /// <summary>Base of parsed header lists.</summary>
    public class KeyValuePairList
    {
        public List<HeaderValue> Values { get; protected set; }
    }
}
