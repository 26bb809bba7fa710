using System.Text.RegularExpressions;

using quateza.Sdk.Utilities.Types;

namespace quateza.Sdk.Pdf.PdfParser
{
    /// <summary>
    /// During document analysis we also check the document for variables.
    /// These variables are simply text fields containing values that are referenced by other text fields.
    /// They usually contain marks or text that the pdf document author does not want to be visible in the document.
    /// A variable will start with the text snippet [var:[[variable name]][:[variable content]]]
    /// </summary>
    public class FieldMarkupVariableParseResult : ParseResult
    {

        // public to support JSON serialization
        /// <summary>The name</summary>
        public string Name;
        /// <summary>The content</summary>
        public string Content;

        /// <summary>
        /// Matches only the whole value. The name group is greedy, so [var:a:b:c] gives the name
        /// a:b and the content c. Content may be empty, and [var:x] does not match.
        /// </summary>
        private static readonly Regex s_varTagRegex = new Regex(@"^\[var:(.+):(.*)]$", RegexOptions.Compiled);

        /// <summary>
        /// Parses the variable name and content of this variable result.
        /// Sets the variable name and content of this result, which can then be accessed by the public properties.
        /// </summary>
        public void ParseVariable()
        {
            // The variable format is
            // name and content have no specific format restrictions
            // [var:name:content]

            Name = string.Empty;
            Content = string.Empty;
            var value = Value ?? string.Empty;
            var matches = s_varTagRegex.Matches(value);

            // Without a match, which includes values with leading whitespace, Name and Content
            // stay empty.
            if (matches.Count != 1) // an end tag with no start tag or no end tag found
                return;
            var groups = matches[0].Groups;
            if (groups.Count != 3)
                return;

            Name = groups[1].Value;
            Content = groups[2].Value;
        }
    }
}
