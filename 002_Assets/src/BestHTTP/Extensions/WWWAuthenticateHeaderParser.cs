/*
 * Splits an authentication challenge header into an ordered list: the scheme comes first as a key
 * with no value, followed by one key/value entry per parameter. Keys are trimmed and lowercased,
 * and values may be quoted.
 */
namespace BestHTTP.Extensions
{
    using System;
    using System.Collections.Generic;

    public sealed class WWWAuthenticateHeaderParser : KeyValuePairList
    {
        public WWWAuthenticateHeaderParser(string headerValue)
        {
            this.Values = this.ParseQuotedHeader(headerValue);
        }

        private List<HeaderValue> ParseQuotedHeader(string str)
        {            
            List<HeaderValue> headerValues = new List<HeaderValue>();
            // A null header leaves the list empty, so Values holds no scheme entry.
            if (str != null)
            {
                int pos = 0;
                // The scheme ends at the first whitespace or control character.
                string authScheme = Extensions.TrimAndLower(Extensions.Read(str, ref pos, ch => !char.IsWhiteSpace(ch) && !char.IsControl(ch), true));
                headerValues.Add(new HeaderValue(authScheme));

                while (pos < str.Length)
                {
                    string key = Extensions.TrimAndLower(Extensions.Read(str, ref pos, '=', true));
                    HeaderValue kvp = new HeaderValue(key);
                    Extensions.SkipWhiteSpace(str, ref pos);

                    // The value is read from just after the '=' once any whitespace is skipped.
                    kvp.Value = Extensions.ReadPossibleQuotedText(str, ref pos);
                    headerValues.Add(kvp);
                }
            }

            return headerValues;
        }
    }
}
