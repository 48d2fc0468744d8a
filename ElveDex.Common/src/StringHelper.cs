/*
 * Fills a text template by replacing each {name} or {name:format} tag with the named value,
 * formatted through string.Format.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace ElveDex.Common
{
    public static class StringHelper
    {
        public static string FillTemplate(string pattern, IDictionary<string, object> tags)
        {
            var substitutionRegex = new Regex(
                @"\{(\w[\w\d]*)(:([^}]+))?\}",
                RegexOptions.Compiled | RegexOptions.Singleline);

            return substitutionRegex.Replace(pattern, match =>
            {
                var key = match.Groups[1].Value;
                var formatSpecifier = match.Groups[2].Value;

                // Tags whose name is not in the dictionary are replaced with an empty string
                // rather than left in place.
                if (!tags.ContainsKey(key)) return string.Empty;

                // Group 2 keeps the colon, so {count:D3} becomes the format {0:D3}, and 7 gives
                // 007.
                var format = string.IsNullOrWhiteSpace(formatSpecifier) ?
                    "{0}" :
                    $"{{0{formatSpecifier}}}";

                var value = tags[key];

                return tags.ContainsKey(key) ? string.Format(format, value) : string.Empty;
            });
        }
    }
}
