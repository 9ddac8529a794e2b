using System;
using System.Collections.Generic;

namespace BestHTTP.Extensions
{
    /// <summary>
    /// Parses the parameters of the WWW-Authenticate header in a direct and simple way.
    /// </summary>
    public sealed class WWWAuthenticateHeaderParser : KeyValuePairList
    {
        /// <summary>
        /// This constructor parses the raw header and fills the inherited Values with the parameters.
        /// </summary>
        public WWWAuthenticateHeaderParser(string headerValue)
        {
            this.Values = ParseQuotedHeader(headerValue);
        }

        private List<HeaderValue> ParseQuotedHeader(string str)
        {
            List<HeaderValue> values = new List<HeaderValue>();

            // A null header gives an empty list instead of throwing.
            if (str != null)
            {
                int pos = 0;

                // The scheme word ends at the first whitespace or control character and is stored
                // as the first entry, so the parameters always start at index one.
                string prefix = Extensions.TrimAndLower(Extensions.Read(str, ref pos,  (ch) => !Char.IsWhiteSpace(ch) && !Char.IsControl(ch), true));

                // Add as a header with no value
                values.Add(new HeaderValue(prefix));

                // Each pass reads one name and its value; the loop stops only once the position
                // reaches the end of the header.
                while (pos < str.Length)
                {
                    string key = Extensions.TrimAndLower(Extensions.Read(str, ref pos, '=', true));

                    // Build a new HeaderValue based on what we have
                    var value = new HeaderValue(key);

                    // Eat any separator char
                    Extensions.SkipWhiteSpace(str, ref pos);

                    // Check if value is quoted, or unquoted
                    value.Value = Extensions.ReadPossibleQuotedText(str, ref pos);

                    // Add it to our values list
                    values.Add(value);
                }
            }

            return values;
        }
    }
}
