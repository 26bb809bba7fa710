/*
 * Builds and parses markers that carry a translation request or a format request inside a plain
 * string, and turns parsed markers into localized text. The two builder methods write a '[jet-tx['
 * or '[jet-sf[' opener and a ']tj]' closer around pipe-separated parameters, and those parameters
 * may themselves be markers. ParseTranslationItem chooses the marker kind. The marker parsers pull
 * fields out with regexes and pass the parameter section to ParseFromMarkerResult, which calls
 * back into them for nested markers. GetLocalization needs the ILocalization given to the
 * constructor.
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
        /// Optional. Only GetLocalization uses it, and that method throws when it is null.
        /// </summary>
        private readonly ILocalization _localization;
            
        public TranslationParser(ILocalization localization = null)
        {
            _localization = localization;
        }

        public string GetWorkstepControllerTranslationMarker(string transUnitIdentifier,
            params string[] parameters)
        {
            // Fixes the group to "ngxl", so callers pass only the unit id and the parameters.
            return GetTranslationMarker("ngxl", transUnitIdentifier, parameters);
        }

        public string GetTranslationMarker(string groupIdentifier,
            string transUnitIdentifier, params string[] parameters)
        {
            // The cast selects the IEnumerable<string> overload of string.Join.
            var parameterString = string.Join("|", (IEnumerable<string>)parameters);
            // Group "g", unit "id" and parameters "a","b" give "[jet-tx[g:id||a|b|]tj]". With no
            // parameters the result is "[jet-tx[g:id|]tj]".
            if (parameters.Length > 0)
            {
                parameterString = "|" + parameterString + "|";
            }

            return "[jet-tx[" + groupIdentifier + ":" + transUnitIdentifier + "|" + parameterString + "]tj]";
        }

        public string GetStringFormatMarker(string stringFormatValue, params string[] parameters)
        {
            var parameterString = string.Join("|", parameters);
            // This tests the joined text, not the parameter count, so parameters that are all
            // empty or whitespace get no wrapping pipes. "{0}" with "x" gives
            // "[jet-sf[{0}||x|]tj]".
            if (!string.IsNullOrWhiteSpace(parameterString))
            {
                parameterString = "|" + parameterString + "|";
            }

            return "[jet-sf[" + stringFormatValue + "|" + parameterString + "]tj]";
        }
        
        /// <summary>
        /// Yields each ordinal, non-overlapping position of toFind, because each search resumes
        /// just past the previous hit.
        /// </summary>
        IEnumerable<int> AllIndexOf(string toSearch, string toFind)
        {
            for (int index = 0;; index += toFind.Length)
            {
                index = toSearch.IndexOf(toFind, index, StringComparison.Ordinal);
                if (index == -1)
                    break;
                yield return index;
            }
        }

        /// <summary>
        /// Finds where the marker that opens unparsed ends, with nested markers taken into account.
        /// The i-th closer (counting from 0) ends the outer marker when exactly i+1 openers lie
        /// before it. In "[jet-tx[a|b|[jet-sf[x|]tj]|]tj]" the closers are at 23 and 28. At 23,
        /// 2-0=2 is rejected. At 28, 2-1=1 matches, so the method returns 31.
        /// </summary>
        private int GetClosingMarkerIndex(string unparsed)
        {
            var startIndices = AllIndexOf(unparsed, "[jet").ToArray();
            var endIndices = AllIndexOf(unparsed, "tj]").ToArray();
            for (var i = 0; i < endIndices.Length; i++)
            {
                if (startIndices.Count(index => index < endIndices[i]) - i == 1)
                {
                    return endIndices[i] + 3;
                }
            }

            // When no closer balances the opener, the rest of the string becomes the marker.
            return unparsed.Length;
        }

        /// <summary>
        /// Splits a parameter section into markers and returns an empty list for null or whitespace
        /// input.
        /// </summary>
        private List<Marker> ParseFromMarkerResult(string unparsed)
        {
            var result = new List<Marker>();

            if (string.IsNullOrWhiteSpace(unparsed))
            {
                return result;
            }

            // Drops the first two characters before scanning.
            unparsed = unparsed.Substring(2);

            while (!string.IsNullOrWhiteSpace(unparsed))
            {
                // Only the kind test uses the trimmed copy. Slicing works on unparsed, so leading
                // whitespace stays in the text passed on.
                var sub = unparsed.Trim();

                if (sub.StartsWith("[jet-tx["))
                {
                    var closingMarkerIndex = GetClosingMarkerIndex(unparsed);
                    result.Add(ParseTranslationMarker(unparsed.Substring(0, closingMarkerIndex)));
                    unparsed = unparsed.Substring(closingMarkerIndex);
                }
                else if (sub.StartsWith("[jet-sf["))
                {
                    var closingMarkerIndex = GetClosingMarkerIndex(unparsed);
                    result.Add(ParseStringFormatMarker(unparsed.Substring(0, closingMarkerIndex)));
                    unparsed = unparsed.Substring(closingMarkerIndex);
                }
                else
                {
                    // Plain text runs to the next pipe, or to the end when no pipe remains.
                    var indexOfNextStartingMarker = unparsed.IndexOf("|", StringComparison.Ordinal);
                    if (indexOfNextStartingMarker == -1)
                    {
                        indexOfNextStartingMarker = unparsed.Length;
                    }

                    var text = unparsed.Substring(0, indexOfNextStartingMarker);
                    
                    // A translation marker set inside literal text, as in "x[jet-tx[...]tj]y",
                    // becomes one marker. The text before it is its Prefix, and the text after it
                    // up to the next pipe is its Postfix.
                    if (text.Contains("[jet-tx["))
                    {
                        var index = unparsed.IndexOf("[jet-tx[", StringComparison.Ordinal);
                        string prefix = unparsed.Substring(0, index);
                        unparsed = unparsed.Substring(index);
                        var closingMarkerIndex = GetClosingMarkerIndex(unparsed);
                        var translationMarker = ParseTranslationMarker(unparsed.Substring(0, closingMarkerIndex));
                        unparsed = unparsed.Substring(closingMarkerIndex);
                        indexOfNextStartingMarker = unparsed.IndexOf("|", StringComparison.Ordinal);
                        if (indexOfNextStartingMarker == -1)
                        {
                            indexOfNextStartingMarker = unparsed.Length;
                        }
                        string postfix = unparsed.Substring(0, indexOfNextStartingMarker);
                        unparsed = unparsed.Substring(indexOfNextStartingMarker);
                        // Prefix and Postfix are set only when the nested parse returned a
                        // TranslationMarker rather than the SimpleMarker fallback.
                        if (translationMarker is TranslationMarker m)
                        {
                            m.Prefix = prefix;
                            m.Postfix = postfix;
                        }
                        result.Add(translationMarker);
                    }
                    else
                    {
                        result.Add(new SimpleMarker
                        {
                            Value = text
                        });
                        unparsed = unparsed.Substring(indexOfNextStartingMarker);
                    }
                }

                // get rid of the separator between parameters
                if (unparsed.StartsWith("|", StringComparison.Ordinal))
                    unparsed = unparsed.Substring(1);
            }

            return result;
        }

        /// <summary>
        /// The lazy groups take the text up to the first pipe, then up to the second pipe, then up
        /// to the "|]tj" lookahead. Group 3 is parsed recursively as parameters.
        /// </summary>
        private Marker ParseTranslationMarker(string unparsed)
        {
            var regex = new Regex(@"(?<=\[jet-tx\[)(.*?)\|(.*?)\|(.*?)(?=\|\]tj)");
            var matches = regex.Matches(unparsed);
            // Only the first match is used. With no match, the whole input is kept as a
            // SimpleMarker.
            if (matches.Count > 0)
            {
                Match match = matches[0];
                if (match.Groups.Count > 3)
                {
                    var parameters = ParseFromMarkerResult(match.Groups[3].Value);
                    return new TranslationMarker
                    {
                        GroupIdentifier = match.Groups[1].Value,
                        TransUnitIdentifier = match.Groups[2].Value,
                        Parameters = parameters
                    };
                }
            }
            
            return new SimpleMarker
            {
                Value = unparsed
            };
        }

        /// <summary>
        /// Group 1 is the format value and group 2 is the parameter section, which is parsed
        /// recursively. If nothing matches, the input falls back to a SimpleMarker.
        /// </summary>
        private Marker ParseStringFormatMarker(string unparsed)
        {
            var regex = new Regex(@"(?<=\[jet-sf\[)(.*?)\|(.*?)(?=\|\]fs)");
            var matches = regex.Matches(unparsed);
            if (matches.Count > 0)
            {
                Match match = matches[0];
                if (match.Groups.Count > 2)
                {
                    var parameters = ParseFromMarkerResult(match.Groups[2].Value);
                    return new StringFormatMarker
                    {
                        StringFormatValue = match.Groups[1].Value,
                        Parameters = parameters
                    };
                }
            }
            
            return new SimpleMarker
            {
                Value = unparsed
            };
        }
        
        /// <summary>
        /// Classifies input by its trimmed start but parses the untrimmed input. Anything that is
        /// not a marker is returned unchanged as a SimpleMarker.
        /// </summary>
        public Marker ParseTranslationItem(string input)
        {
            var test = input.Trim();
            if (test.StartsWith("[jet-tx["))
            {
                var transMarker = ParseTranslationMarker(input);
                if (transMarker != null)
                {
                    return transMarker;
                }
            }
            else if (test.StartsWith("[jet-sf["))
            {
                var transMarker = ParseStringFormatMarker(input);
                if (transMarker != null)
                {
                    return transMarker;
                }
            }
            
            return new SimpleMarker
            {
                Value = input
            };
        }
        
        /// Returns the localized string for the given marker and the given language
        public string GetLocalization(Marker translationMarker, string lang)
        {
            if (_localization == null) {
                throw new NotSupportedException("Localization is not set");
            }
            
            // The marker chooses the group, id and parameters to request. The callback translates
            // them into lang, copying the parameters into an object array for Translate.
            return translationMarker.GetLocalization((groupId, id, parameters) =>
                _localization.Translate(lang, groupId, id, parameters.ToArray<object>()));
        }
    }
}
