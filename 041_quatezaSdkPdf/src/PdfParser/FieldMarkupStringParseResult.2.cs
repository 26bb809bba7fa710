using System.Collections.Generic;

using quateza.Sdk.Utilities.Types;

namespace quateza.Sdk.Pdf.PdfParser
{
    /// <summary>
    /// An extended parse result containing more parameter info for string pattern found by the pdf parser.
    /// </summary>
    public class FieldMarkupStringParseResult : ParseResult
    {
        /// <summary>The escape character.</summary>
        public const char EscapeChar = '\\';
        /// <summary>
        /// Toggled by each unescaped quote. While it is set, commas, equals signs and brackets are
        /// ordinary text. The state carries over between segments.
        /// </summary>
        private bool m_isWithinQuotes;

        /// <summary>Initializes a new instance of the <see cref="FieldMarkupStringParseResult"/> class.</summary>
        /// <param name="template">The template.</param>
        public FieldMarkupStringParseResult(ParseResult template)
            : this(template.PageNumber, template.BoundingBox, template.PatternFound, template.Value, template.SigFieldAlreadyExists)
        {
            m_isWithinQuotes = false;
        }
        /// <summary>
        /// Absolute buffer indexes of backslashes that escape a quote. The list is emptied once a
        /// stored parameter value has been stripped of them.
        /// </summary>
        private readonly List<int> m_escapeCharPositions = new List<int>();
        
        /// <summary>Initializes a new instance of the <see cref="FieldMarkupStringParseResult"/> class.</summary>
        /// <param name="page">The page.</param>
        /// <param name="bbox">The bbox.</param>
        /// <param name="patternFound">The pattern found.</param>
        /// <param name="value">The value.</param>
        /// <param name="sigFieldAlreadyExists">if set to <c>true</c> [sig field already exists].</param>
        public FieldMarkupStringParseResult(int page, RectangleD bbox, string patternFound, string value, bool sigFieldAlreadyExists = false)
            : base(page, bbox, patternFound, value, sigFieldAlreadyExists)
        {
        }

        /// <summary>Gets or sets a value indicating whether [required].</summary>
        /// <value><c>true</c> if [required]; otherwise, <c>false</c>.</value>
        public bool Required { get; set; }

        /// <summary>Gets or sets a value indicating whether this <see cref="FieldMarkupStringParseResult"/> is readonly.</summary>
        /// <value><c>true</c> if readonly; otherwise, <c>false</c>.</value>
        public bool ReadOnly { get; set; }

        /// <summary>Gets or sets the segments.</summary>
        /// <value>The segments.</value>
        public List<Segment> Segments { get; set; }

        /// <summary>Replaces a variable within this the value text of this result with the variable content (if this result is not a variable definition).</summary>
        /// <param name="variable">The variable.</param>
        public void ReplaceValueFromVariableResult(FieldMarkupVariableParseResult variable)
        {
            // A blank name or blank content leaves the value untouched.
            if (string.IsNullOrWhiteSpace(variable.Name) || string.IsNullOrWhiteSpace(variable.Content))
                return;

            // Only the opening bracket and the name are matched, so any text after the name stays
            // in place.
            SetValue(Value.Replace("[" + variable.Name, variable.Content));
        }

        /// <summary>Determines whether this instance is variable definition.</summary>
        /// <returns><c>true</c> if this instance is variable definition; otherwise, <c>false</c>.</returns>
        public bool IsVariableDefinition(List<System.Exception> warningsCollection = null)
        {
            var value = Value ?? string.Empty;

            // Leading whitespace is ignored, and the prefix match is case-sensitive.
            return value.Length > 0 && value.Trim().StartsWith("[var:");
        }

        /// <summary>Parses the parameters.</summary>
        public void ParseParameters(List<System.Exception> warningsCollection = null)
        {
            // Markup is flags, then segments split by ':', each written as name(key=value, ...).
            // For example, "!* sign(page=1, text='a,b')" gives Required, ReadOnly and a segment
            // sign with page=1 and text='a,b', quotes kept. All state is reset here, so repeat
            // calls do not accumulate.
            Required = false;
            ReadOnly = false;
            Segments = new List<Segment>();

            var buffer = Value ?? string.Empty;

            var ix = 0;
            ParseFlags(buffer, ref ix);

            ParseValue(buffer, ref ix);
        }

        private void ParseFlags(string buffer, ref int ix)
        {
            // Flags are read only at the start: '!' marks the field required and '*' marks it
            // read-only, with whitespace allowed between them. The first other character starts
            // the segments.
            while (ix < buffer.Length
                   && (buffer[ix] == '*' || buffer[ix] == '!' || IsWhitespace(buffer[ix])))
            {
                switch (buffer[ix])
                {
                    case '!':
                        Required = true;
                        break;

                    case '*':
                        ReadOnly = true;
                        break;
                }

                ++ix;
            }
        }

        private void ParseValue(string buffer, ref int ix)
        {
            while (ix < buffer.Length)
            {
                Segments.Add(ParseSegment(buffer, ref ix));
            }
        }

        /// <summary>
        /// The name runs up to '(' or ':'. Any text after the closing bracket, up to ':', is
        /// dropped, and the ':' itself is consumed.
        /// </summary>
        private Segment ParseSegment(string buffer, ref int ix)
        {
            var segment = new Segment();

            SkipWhitespace(buffer, ref ix);

            var s = ix;

            // The end of the buffer counts as a token end, so this scan always stops.
            while (!TokenOpenBracket(buffer, ix) && !TokenEnd(buffer, ix))
            {
                ++ix;
            }

            if (ix > s)
                segment.Name = buffer.Substring(s, ix - s);

            if (TokenOpenBracket(buffer, ix))
            {
                ++ix;
                segment.Parameters = ParseParameters(buffer, ref ix);
            }

            while (!TokenEnd(buffer, ix))
            {
                ++ix;
            }

            // Always advances, so the loop in ParseValue ends. For example, a::b yields three
            // segments, the middle one with an empty name.
            ++ix;

            return segment;
        }

        /// <summary>
        /// Reads key=value pairs up to an unquoted ')' or ':' or the end of the buffer. Values are
        /// trimmed, surrounding quotes are kept, and empty values are not added.
        /// </summary>
        private List<KeyValuePair<string, string>> ParseParameters(string buffer, ref int ix)
        {
            // <param1name>=<param1value>[, <paramXname>=<paramXvalue>]

            var list = new List<KeyValuePair<string, string>>();

            var cs = ix; // current position
            var ce = ix; // current end

            var paramName = string.Empty;

            // The first character is checked here because the loop only checks after advancing.
            CheckQuote(buffer, ix);

            while (m_isWithinQuotes || (!TokenCloseBracket(buffer, ix) && !TokenEnd(buffer, ix)))
            {
                ++ix;

                // An unclosed quote runs past the end of the buffer and stops here.
                if (ix > buffer.Length)
                    return list;

                CheckQuote(buffer, ix);

                if (TokenEquals(buffer, ix))
                {
                    ce = ix + 1; // skip equals sign
                    paramName = buffer.Substring(cs, ix - cs).Trim();
                }
                else if (TokenComaOrCloseBracket(buffer, ix))
                {
                    var ceNew = ix;
                    var rawVal = buffer.Substring(ce, ceNew - ce);
                    var val = rawVal.Trim();
                    var lead = rawVal.Length - rawVal.TrimStart().Length;

                    if (val.Length > 0)
                    {
                        // remove escape chars
                        var diff = 0;
                        foreach(var pos in m_escapeCharPositions)
                        {
                            // Each removal shifts later characters left by one, hence diff. For
                            // x(t=a\"b) the value starts at 4 and the backslash sits at 5, so
                            // offset 1 is removed, giving a"b.
                            val = val.Remove((pos - ce - lead) - diff, 1);
                            diff++;
                        }
                        m_escapeCharPositions.Clear();
                        list.Add(new KeyValuePair<string, string>(paramName, val));
                    }

                    
                    cs = ceNew + 1; // skip comma or close bracket
                }
            }

            return list;
        }

        private bool TokenComaOrCloseBracket(string buffer, int ix)
        {
            if (ix >= buffer.Length)
                return false;

            var ch = buffer[ix];

            return !m_isWithinQuotes && ((ch == ',') || (ch == ')'));
        }

        private bool TokenEquals(string buffer, int ix)
        {
            return ix < buffer.Length && !m_isWithinQuotes && buffer[ix] == '=';
        }

        private static bool TokenOpenBracket(string buffer, int ix)
        {
            return ix < buffer.Length && buffer[ix] == '(';
        }

        private static bool TokenCloseBracket(string buffer, int ix)
        {
            return ix >= buffer.Length || buffer[ix] == ')';
        }

        private static bool TokenEnd(string buffer, int ix)
        {
            return ix >= buffer.Length || buffer[ix] == ':';
        }

        private void CheckQuote(string buffer, int index)
        {
            if (index >= buffer.Length)
                return;

            var ch = buffer[index];

            if ((ch == '\"' || ch == '\'') && !IsEscapeChar(buffer, index))
                m_isWithinQuotes = !m_isWithinQuotes;
        }

        /// <summary>
        /// Records the backslash position as a side effect, so this must run only once per index.
        /// </summary>
        private bool IsEscapeChar(string buffer, int index)
        {
            if (index <= 0)
                return false;
            var isEscapeChar = false;
            char ch = buffer[index];
            if (buffer[index - 1] == EscapeChar)
            {
                if (ch == '\"' || ch =='\'' || ch == '\\' )
                    isEscapeChar = true;
            }
            if (isEscapeChar)
            {
                // need to remove these chars later
                m_escapeCharPositions.Add(index - 1);
            }
            return isEscapeChar;
        }

        private static bool IsWhitespace(char c)
        {
            return char.IsWhiteSpace(c);
        }

        private static void SkipWhitespace(string buffer, ref int s)
        {
            while (s < buffer.Length && IsWhitespace(buffer[s]))
            {
                ++s;
            }
        }

        #region inner class

        /// <summary>
        /// Represents a value string segment, containing one parsed method.
        /// </summary>
        public class Segment
        {
            /// <summary>Initializes a new instance of the <see cref="Segment"/> class.</summary>
            public Segment()
            {
                // These defaults keep Name and Parameters non-null for segments that lack them.
                Parameters = new List<KeyValuePair<string, string>>();
                Name = string.Empty;
            }

            /// <summary>Gets or sets the name.</summary>
            /// <value>The name.</value>
            public string Name { get; set; }

            /// <summary>Gets or sets the parameters.</summary>
            /// <value>The parameters.</value>
            public List<KeyValuePair<string, string>> Parameters { get; set; }
        }

        #endregion
    }
}
