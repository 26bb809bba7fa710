/*
 * Converts localization marker text into trees of Marker objects, and builds such text. The public
 * GetTranslationMarker and GetStringFormatMarker overloads emit "{$group/unit/:p1,p2,$}" and
 * "{$$format/:p1,p2,$}". ParseTranslationItem reads such text back: the private regex-based
 * GetTranslationMarker and GetStringFormatMarker call ParseParameters, which calls them again, so
 * nested markers become child markers. Text that fits no marker shape becomes a SimpleMarker.
 * GetLocalization then resolves a tree for one language through the ILocalization given to the
 * constructor, which must be non-null for that call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace quateza.Sdk.Localization
{
    public class TranslationParser
    {

        /// <summary>
        /// Used only by GetLocalization; it may be null when the parser only builds or parses
        /// markers.
        /// </summary>
        private readonly ILocalization localization;

        public TranslationParser(ILocalization localization = null)
        {
            this.localization = localization;
        }

        public string GetWorkstepControllerTranslationMarker(string transUnitIdentifier, params string[] parameters)
        {
            return this.GetTranslationMarker("WorkstepController", transUnitIdentifier, parameters);
        }

        public string GetTranslationMarker(string groupIdentifier, string transUnitIdentifier, params string[] parameters)
        {
            // Example: ("G", "U", "a", "b") gives "{$G/U/:a,b,$}", and with no parameters the
            // result is "{$G/U/$}". The trailing comma before "$}" is what the parsing regex
            // expects.
            var parametersString = String.Join(",", parameters);
            if (parameters.Length > 0)
            {
                parametersString = ":" + parametersString + ",";
            }
            return "{$" + groupIdentifier + "/" + transUnitIdentifier + "/" + parametersString + "$}";
        }

        public string GetStringFormatMarker(string stringFormatValue, params string[] parameters)
        {
            var parametersString = String.Join(",", parameters);
            // Unlike the translation form, the parameter section is left out whenever the joined
            // text is blank, so a single empty or whitespace parameter produces "{$$format/$}".
            if (!String.IsNullOrWhiteSpace(parametersString))
            {
                parametersString = ":" + parametersString + ",";
            }
            return "{$$" + stringFormatValue + "/" + parametersString + "$}";
        }

        /// <summary>
        /// Allows to enumerate all occurrences of a substring in a string
        /// </summary>
        /// <returns>all positions of the occurrences</returns>
        private IEnumerable<int> AllIndexesOf(string fullString, string substringToLookFor)
        {
            // The substring is escaped, so the callers' "{$" and "$}" are matched as literal
            // text.
            foreach (Match match in Regex.Matches(fullString, Regex.Escape(substringToLookFor)))
            {
                yield return match.Index;
            }
        }

        /// <summary>
        /// Returns the length of the first balanced marker at the start of input, or input.Length
        /// when no end mark balances.
        /// </summary>
        private int FindMarkerEnd(string input)
        {
            // special algorithm to find the correct end of the parameter part.
            // we can not use easy .IndexOf("$}") for the parameter part, because the paramaters part could contain a $} itself.
            // our algorithm is to count the amount of start-chars. the amount should be equal to this amount of end-chars.

            int[] startChars = this.AllIndexesOf(input, "{$").ToArray();
            int[] endChars = this.AllIndexesOf(input, "$}").ToArray();

            // search all end-marks from beginning and count how many of all start-chars are still prior to them
            for (int i = 0; i < endChars.Length; i++)
            {
                // Example: for "{$H/V/:x,$},y" the starts are [0] and the ends are [9]. At i = 0
                // one start precedes index 9, so 1 - 0 == 1 and 11 is returned. An inner marker
                // adds a start before the first end, which pushes the match to a later end.
                int countStartChars = startChars.Count(j => j < endChars[i]);

                // if the number of start-chars to go, is equal to the current position, go for it!
                if (countStartChars - i == 1)
                {
                    // Points just past the two-character "$}" mark; the comma that may follow it is
                    // skipped by the caller.
                    return endChars[i] + 2;
                }
            }

            return input.Length;
        }

        /// <summary>
        /// Splits a ":"-prefixed, comma-separated parameter list into markers, consuming
        /// parameterString from the front; each loop turn removes one parameter plus the comma
        /// after it. Example: ":a,{$H/V/:x,$},y" yields SimpleMarker a, a TranslationMarker H/V
        /// with parameter x, and SimpleMarker y.
        /// </summary>
        private List<Marker> ParseParameters(string parameterString)
        {
            int index;

            var parameters = new List<Marker>();
            if (String.IsNullOrWhiteSpace(parameterString))
            {
                return parameters;
            }

            // remove first ":"
            parameterString = parameterString.Substring(1);

            while (!String.IsNullOrWhiteSpace(parameterString))
            {

                // The trimmed copy only decides the branch; substring positions are taken on the
                // untrimmed parameterString.
                string input = parameterString.Trim();

                // new subtranlation
                if (input.StartsWith("{$") && !input.StartsWith("{$$"))
                {
                    // A nested marker's own commas are skipped by measuring to its balanced end
                    // instead of the next comma.
                    index = this.FindMarkerEnd(parameterString);
                    parameters.Add(this.GetTranslationMarker(parameterString.Substring(0, index)));
                    parameterString = parameterString.Substring(index);
                }

                    // new string format
                else if (input.StartsWith("{$$"))
                {
                    index = this.FindMarkerEnd(parameterString);
                    parameters.Add(this.GetStringFormatMarker(parameterString.Substring(0, index)));
                    parameterString = parameterString.Substring(index);
                }
                else
                {
                    // simple value
                    index = parameterString.IndexOf(",", StringComparison.Ordinal);
                    // The last parameter has no trailing comma, so it runs to the end of the
                    // string.
                    if (index == -1)
                    {
                        index = parameterString.Length;
                    }

                    string simpleParam = parameterString.Substring(0, index);

                    // embedded value
                    if (simpleParam.Contains("{$"))
                    {
                        // Embedded form, for example "pre{$H/V/$}post,z": the prefix "pre" is
                        // split off and the marker is measured from its "{$". The text up to the
                        // next comma, "post", becomes the postfix, which leaves ",z".
                        index = parameterString.IndexOf("{$", StringComparison.Ordinal);
                        string prefix = parameterString.Substring(0, index);

                        // process found content
                        parameterString = parameterString.Substring(index);

                        index = this.FindMarkerEnd(parameterString);

                        // get the marker of found content
                        Marker marker = this.GetTranslationMarker(parameterString.Substring(0, index));

                        // processing another subtranslation
                        parameterString = parameterString.Substring(index);

                        // Only the first marker in a value is parsed; any later marker text up to
                        // the comma stays raw in the postfix.
                        index = parameterString.IndexOf(",", StringComparison.Ordinal);
                        if (index == -1)
                        {
                            index = parameterString.Length;
                        }
                        string postfix = parameterString.Substring(0, index);
                        parameterString = parameterString.Substring(index);

                        // Prefix and postfix are attached only when the inner text parsed as a
                        // TranslationMarker; otherwise they are dropped.
                        TranslationMarker translationMarker = marker as TranslationMarker;
                        if (translationMarker != null)
                        {
                            translationMarker.Prefix = prefix;
                            translationMarker.Postfix = postfix;
                        }

                        parameters.Add(marker);
                    }
                    else
                    {
                        // index still points at the comma or end found above, so only this value
                        // is consumed.
                        parameters.Add(new SimpleMarker() { Value = simpleParam });
                        parameterString = parameterString.Substring(index);
                    }
                }

                // Skips the comma between parameters after each one is consumed.
                if (parameterString.StartsWith(",", StringComparison.Ordinal))
                {
                    parameterString = parameterString.Substring(1);
                }
            }
            return parameters;
        }

        /// <summary>
        /// Group 1 is the group identifier and group 2 the unit identifier, each running up to a
        /// "/". Group 3 is the greedy ":..." text up to the last comma, so "{$G/U/:a,b,$}" gives G,
        /// U and ":a,b". Text without any "/" does not match and becomes a SimpleMarker.
        /// </summary>
        private Marker GetTranslationMarker(string translationMarkerString)
        {
            // Split for groupIdentifier, transUnitIdentifier, parameters
            Regex parseTransUnit = new Regex("^(?:\\{\\$)?([^/]*)/([^/]*)(?:/(?:(:.*),)?)?");

            MatchCollection matches = parseTransUnit.Matches(translationMarkerString);

            if (matches.Count > 0)
            {
                Match match = matches[0];
                if (match.Groups.Count > 3)
                {
                    // An unmatched group 3 yields an empty string, which ParseParameters turns
                    // into an empty list.
                    var parameters = this.ParseParameters(match.Groups[3].Value);
                    return new TranslationMarker() { GroupIdentifier = match.Groups[1].Value, TransUnitIdentifier = match.Groups[2].Value, Parameters = parameters };
                }
            }
            return new SimpleMarker() { Value = translationMarkerString };
        }

        /// <summary>
        /// The lazy group 1 stops at the first "/", so the format text itself cannot contain one.
        /// For "{$$%{0} and {1}/:a,b,$}" with the format "{0} and {1}", group 1 is "{0} and {1}"
        /// and group 2 is ":a,b".
        /// </summary>
        private Marker GetStringFormatMarker(string compStringFormatMarker)
        {
            // Split update parameters
            Regex parseStringFormat = new Regex("^(?:\\{\\$\\$)?(.*?)/(?:(:.*),)?");

            MatchCollection matches = parseStringFormat.Matches(compStringFormatMarker);

            if (matches.Count > 0)
            {
                Match match = matches[0];
                if (match.Groups.Count > 2)
                {
                    var parameters = this.ParseParameters(match.Groups[2].Value);
                    return new StringFormatMarker() { StringFormatValue = match.Groups[1].Value, Parameters = parameters };
                }
            }
            return new SimpleMarker() { Value = compStringFormatMarker };
        }

        /// <summary>
        /// Chooses the parser by the trimmed prefix: "{$$" means a format marker, "{$" a
        /// translation marker, and anything else a SimpleMarker holding the input unchanged.
        /// </summary>
        public Marker ParseTranslationItem(string input)
        {
            string inputTrimmed = input.Trim();

            // new subtranslation
            if (inputTrimmed.StartsWith("{$") && !inputTrimmed.StartsWith("{$$"))
            {
                var marker = this.GetTranslationMarker(input);
                if (marker != null)
                {
                    return marker;
                }
            }
            // new string format
            else if (inputTrimmed.StartsWith("{$$"))
            {
                var stringFormatMarker = this.GetStringFormatMarker(input);
                if (stringFormatMarker != null)
                {
                    return stringFormatMarker;
                }
            }

            // or quite simple value
            return new SimpleMarker() { Value = input };
        }

        public string GetLocalization(Marker translationMarker, string lang)
        {
            if (this.localization == null)
            {
                throw new NotSupportedException("For this operation a instance of ILocalization is required.");
            }
            // Adapts the marker callback to ILocalization.Translate. It fixes lang for every
            // nested lookup and passes the already localized parameter strings as an object array.
            return translationMarker.GetLocalization((a, b, c) => this.localization.Translate(lang, a, b, c.ToArray<object>()));
        }
    }
}
