/*
 * Substitutes named placeholders in a URI string by building a regex from the escaped delimiter on
 * both sides of a middle fragment. Each match goes to a PlaceholderReplacer that holds the options
 * and the flag for unknown names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace quatevio.Common.Utils
{
    public class UriUtility : IUriUtility
    {
        public UriUtility()
        {
        }

        public string FillWithPlaceholders(
            string stringUri,
            ICollection<UriPlaceholderOption> options,
            string placeholderPattern,
            bool removeUndefinedPlaceholders)
        {
            var replacer = new PlaceholderReplacer
            {
                Options = options,
                RemoveUndefined = removeUndefinedPlaceholders
            };

            // Escaping makes delimiters such as $ or { match literally instead of as regex syntax.
            string escapedPattern = Regex.Escape(placeholderPattern);
            string pattern = escapedPattern + StringTable.Get(585690965) + escapedPattern;

            return Regex.Replace(stringUri, pattern, new MatchEvaluator(replacer.ReplaceMatch));
        }

        private sealed class PlaceholderReplacer
        {
            public ICollection<UriPlaceholderOption> Options;
            public bool RemoveUndefined;

            internal string ReplaceMatch(Match match)
            {
                // Capture group 1 of the built pattern is taken as the placeholder name.
                string placeholderName = match.Groups[1].Value;

                // Names compare case-insensitively and the first matching option wins, so HOST
                // finds an option named Host.
                string replaceValue = Options
                    .Where(option => option.PlaceholderName.Equals(placeholderName, StringComparison.InvariantCultureIgnoreCase))
                    .Select(option => option.ReplaceValue)
                    .FirstOrDefault();

                // A missing option and a null ReplaceValue are handled alike: the matched text is
                // kept, or removed when RemoveUndefined is set.
                if (replaceValue == null)
                {
                    if (!RemoveUndefined)
                        return match.Value;

                    replaceValue = string.Empty;
                }

                return replaceValue;
            }
        }

        public class UriPlaceholderOption
        {
            public UriPlaceholderOption()
            {
            }

            public string PlaceholderName { get; set; }

            public string ReplaceValue { get; set; }
        }
    }
}
