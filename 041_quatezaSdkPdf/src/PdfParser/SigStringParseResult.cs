using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using quateza.Sdk.Pdf.PdfParser.Internal;
using quateza.Sdk.Utilities.Types;

namespace quateza.Sdk.Pdf.PdfParser
{
    /// <summary>
    /// Enhances the base <see cref="ParseResult"/> with information specific to a parsed SigString.
    /// </summary>
    public class SigStringParseResult : ParseResult
    {
        /// <inheritdoc cref="ParseResult(int,RectangleD,String,string,bool)"/>
        public SigStringParseResult(int page, RectangleD bbox, string patternFound, string value, bool sigFieldAlreadyExists = false) : base(page, bbox, patternFound, value, sigFieldAlreadyExists)
        {
            // Starts empty, so lookups and AddParameter work before ParseParameters runs.
            Parameters = new Dictionary<String, List<string>>();
        }

        /// <summary>
        /// Takes page, bounding box, pattern, value and field state of another result.
        /// </summary>
        public SigStringParseResult(ParseResult template) : this(template.PageNumber, template.BoundingBox, template.PatternFound, template.Value, template.SigFieldAlreadyExists)
        {
        }

        public Dictionary<String, List<string>> Parameters { get; set; }

        /// <summary>
        /// Add a new sigproperty within this parse result.
        /// This method is meant to be called by subclasses from within <see cref="SigStringParseResult.ParseParameters(List{Exception})"/>
        /// </summary>
        public void AddParameter(string key, string value, bool flipRtlSequences)
        {
            // Flipping happens before storing, so stored values are already in their final order.
            if (flipRtlSequences)
                value = StringUtils.FlipRtlCharacterSequences(value);

            // A repeated key keeps every value in insertion order rather than replacing the
            // earlier one.
            if (!Parameters.ContainsKey(key))
            {
                var values = new List<string> { value };
                Parameters.Add(key, values);
            }
            else
                Parameters[key].Add(value);
        }

        /// <summary>
        /// With ignoreCase, this builds a new list that merges values of all keys equal after
        /// normalizing, and returns an empty list when none match. Without it, this returns the
        /// stored list itself, or null when the key is absent.
        /// </summary>
        public List<string> GetParameterValue(string paramName, bool ignoreCase)
        {
            if (ignoreCase)
            {
                var ret = new List<string>();

                foreach (var pair in Parameters)
                {
                    if (NormalizeParameterName(pair.Key) == NormalizeParameterName(paramName))
                    {
                        ret.AddRange(pair.Value);
                    }
                }
                return ret;
            }

            if (Parameters.ContainsKey(paramName))
            {
                return Parameters[paramName];
            }

            return null;
        }

        public bool HasParameter(string paramName, bool ignoreCase)
        {
            var values = GetParameterValue(paramName, ignoreCase);
            // Covers both the null result of an exact lookup and the empty result of a
            // case-insensitive one.
            return values != null && values.Count > 0;
        }

        public string[] AvailableParameters(bool ignoreCase)
        {
            var ret = new List<string>();

            foreach (var pair in Parameters)
            {
                // Keys that differ only in case or surrounding spaces are reported once, in
                // normalized form.
                if (ignoreCase)
                {
                    var key = NormalizeParameterName(pair.Key);
                    if (!ret.Contains(key))
                        ret.Add(key);
                }
                else
                    ret.Add(pair.Key);
            }

            return ret.ToArray();
        }

        /// <summary>
        /// Example: " Name " becomes "name". ToLower uses the current culture.
        /// </summary>
        internal static string NormalizeParameterName(string key) => key.Trim().ToLower();

        /// <summary>
        /// Parses the previously set Value in <see cref="ParseResult.Value"/> by default it parses the SigKeyConfiguration 
        /// to separate the sigproperty names and their accompanying values.
        /// Only method where you have to call this manually is when you use a specific 
        /// subclass where you might want to access the separate sigproperty names/values.
        /// </summary>
        public void ParseParameters(List<Exception> warningsCollection = null)
        {
            var matchesRegex = new Regex(SigString.FORM_PARAMETER_PATTERN);
            foreach (var matchObj in matchesRegex.Matches(Value))
            {
                var match = matchObj.ToString();
                var segments = match.Split('=');
                // Exactly one '=' is required. "a=b=c" gives three segments and is reported as a
                // warning with count 2. Only the key is trimmed; the value keeps its spaces.
                if (segments.Length == 2)
                {
                    segments[0] = segments[0].Trim();
                    AddParameter(segments[0], segments[1], FieldParser.FlipSigStringRtlOrder);
                }
                else
                    warningsCollection?.Add(
                        new ApplicationException(String.Format("Invalid sigstring parameter: {0} -> {1}, expected: key = value", match, segments.Length - 1)));
            }
        }
    }
}
