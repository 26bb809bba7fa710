/*
 * Parses the field markup text in Value into flags and segments. Leading '!' and '*' set Required
 * and ReadOnly. The rest is split at ':' into segments, each a name with an optional parenthesised
 * list of key=value parameters. The public ParseParameters resets the results, then runs the flag
 * scan and the segment loop, which advance one position index passed by ref. Inside a parameter
 * list, an unescaped single or double quote toggles the quoted field, so '=', ',' and ')' become
 * ordinary text, and the backslashes of escaped quotes are recorded in escapedChars and removed
 * when the value is taken.
 */
namespace quateza.Sdk.Pdf.PdfParser;

using System;
using System.Collections.Generic;
using quateza.Sdk.Pdf;

public class FieldMarkupStringParseResult : ParseResult
{
    public const Char EscapeChar = '\\';

    /// <summary>
    /// Toggled by unescaped quotes during parameter scanning. Because it is a field and
    /// ParseParameters does not reset it, its state carries from one parameter list to the next on
    /// the same object.
    /// </summary>
    private Boolean quoted;

    public FieldMarkupStringParseResult(ParseResult template) : this(template.PageNumber, template.BoundingBox, template.PatternFound, template.Value, template.SigFieldAlreadyExists)
    {
        this.quoted = false;
    }

    public FieldMarkupStringParseResult(int page, quateza.Sdk.Utilities.Types.RectangleD bbox, string patternFound,
        string value, bool sigFieldAlreadyExists = false) : base(page, bbox, patternFound, value, sigFieldAlreadyExists)
    {
    }

    public Boolean Required { get; set; } = false;

    public Boolean ReadOnly { get; set; } = false;

    public List<Segment> Segments { get; set; }

    /// <summary>
    /// Holds the indexes in Value of backslashes that precede an escaped quote; the next non-empty
    /// parameter value removes them, and then the list is cleared.
    /// </summary>
    private readonly List<int> escapedChars = new List<int>();

    public void ReplaceValueFromVariableResult(FieldMarkupVariableParseResult variable)
    {
        // A blank name or blank content leaves Value unchanged.
        if (String.IsNullOrWhiteSpace(variable.Name) || String.IsNullOrWhiteSpace(variable.Content))
        {
            return;
        }

        // Every occurrence is replaced, e.g. Value "Dear #name" with name "name" and content "Ann"
        // becomes "Dear Ann".
        this.SetValue(this.Value.Replace("#" + variable.Name, variable.Content));
    }

    public bool IsVariableDefinition(List<Exception> warningsCollection = null)
    {
        var value = this.Value ?? String.Empty;
        // Leading whitespace is ignored, so "  #x=1" counts as a definition.
        return value.Length > 0 && value.Trim().StartsWith("#");
    }

    public void ParseParameters(List<Exception> warningsCollection = null)
    {
        this.Required = false;
        this.ReadOnly = false;
        this.Segments = new List<Segment>();

        var value = this.Value ?? String.Empty;
        var pos = 0;

        // Both steps share pos, so for "!* sig(a=1)" both flags are set and segment parsing starts
        // at 's'.
        this.ParseSpecialCharacters(value, ref pos);
        this.ParseSegments(value, ref pos);
    }

    private void ParseSpecialCharacters(String value, ref Int32 pos)
    {
        while (pos < value.Length &&
               (value[pos] == '*' || value[pos] == '!' || FieldMarkupStringParseResult.IsWhitespace(value[pos])))
        {
            switch (value[pos])
            {
                case '!':
                    this.Required = true;
                    break;
                case '*':
                    this.ReadOnly = true;
                    break;
            }

            pos++;
        }
    }

    private void ParseSegments(String value, ref Int32 pos)
    {
        while (pos < value.Length)
        {
            this.Segments.Add(this.ParseSegment(value, ref pos));
        }
    }

    private Segment ParseSegment(String value, ref Int32 pos)
    {
        var returnObject = new Segment();

        FieldMarkupStringParseResult.MoveToNextSymbol(value, ref pos);

        var nameStartIndex = pos;

        // The end of input also stops this loop, because IsConjunction returns true past the end.
        while (!FieldMarkupStringParseResult.IsOpeningBrace(value, pos) &&
               !FieldMarkupStringParseResult.IsConjunction(value, pos))
        {
            pos++;
        }

        // An empty name keeps the empty string set by the Segment constructor.
        if (pos > nameStartIndex)
        {
            returnObject.Name = value.Substring(nameStartIndex, pos - nameStartIndex);
        }

        if (FieldMarkupStringParseResult.IsOpeningBrace(value, pos))
        {
            pos++;

            returnObject.Parameters = this.ParseParameters(value, ref pos);
        }

        // Text between the parameter list and the next ':' is skipped, and the increment steps
        // over the ':' or past the end, which ends the ParseSegments loop.
        while (!FieldMarkupStringParseResult.IsConjunction(value, pos))
        {
            pos++;
        }

        pos++;

        return returnObject;
    }

    /// <summary>
    /// Reads key=value pairs from just after '(' until an unquoted ')', ':' or the end. For
    /// k="a\"b" after "f(", the '=' sets key k, the first quote sets quoted, the escaped quote
    /// records its backslash, the last quote clears quoted, and ')' adds (k, "a"b") with the outer
    /// quotes kept.
    /// </summary>
    private List<KeyValuePair<string, string>> ParseParameters(String value, ref Int32 pos)
    {
        var returnObject = new List<KeyValuePair<string, string>>();

        var currKeyStart = pos;
        var valueStart = pos;
        var currKey = String.Empty;

        this.HandleQuotedSwitch(value, pos);

        // While quoted, scanning continues past ')' and ':'; an unclosed quote ends when pos
        // passes the end, returning the pairs collected so far.
        while (this.quoted || (!FieldMarkupStringParseResult.IsClosingBracket(value, pos) &&
                               !FieldMarkupStringParseResult.IsConjunction(value, pos)))
        {
            pos++;

            if (pos > value.Length)
            {
                return returnObject;
            }

            this.HandleQuotedSwitch(value, pos);

            if (this.IsSeperator(value, pos))
            {
                valueStart = pos + 1;
                // A pair without '=' keeps the previous key and value start, so "(abc)" yields key
                // "" and value "abc".
                currKey = value.Substring(currKeyStart, pos - currKeyStart).Trim();
                continue;
            }

            if (this.IsClosingBrace(value, pos))
            {
                var valueStop = pos;
                var rawValue = value.Substring(valueStart, valueStop - valueStart);
                var currValue = rawValue.Trim();
                // Counting the trimmed leading spaces lets escapedChars indexes into Value be
                // shifted to indexes into currValue; diff then accounts for characters already
                // removed.
                var leading = rawValue.Length - rawValue.TrimStart().Length;

                // unescape the value
                if (currValue.Length > 0)
                {
                    var diff = 0;
                    foreach (var charPos in this.escapedChars)
                    {
                        currValue = currValue.Remove(charPos - valueStart - leading - diff, 1);
                        diff++;
                    }
                    this.escapedChars.Clear();
                    returnObject.Add(new KeyValuePair<string, string>(currKey, currValue));
                }

                // The next key begins after the ',' or ')'; only non-empty values are added.
                currKeyStart = valueStop + 1;
            }
        }

        return returnObject;
    }

    private bool IsClosingBrace(String value, Int32 pos)
    {
        if (pos >= value.Length)
        {
            return false;
        }

        var nextChar = value[pos];
        // Quoted commas and parentheses belong to the value.
        return !this.quoted && (nextChar == ',' || nextChar == ')');
    }

    private Boolean IsSeperator(String value, Int32 pos)
    {
        if (pos >= value.Length)
        {
            return false;
        }

        return !this.quoted && value[pos] == '=';
    }

    private static Boolean IsOpeningBrace(String value, Int32 pos)
    {
        if (pos >= value.Length)
        {
            return false;
        }

        return value[pos] == '(';
    }

    private static Boolean IsClosingBracket(String value, Int32 pos)
    {
        // Past the end counts as a closing bracket, which ends the parameter loop unless quoted.
        if (pos >= value.Length)
        {
            return true;
        }

        return value[pos] == ')';
    }

    private static Boolean IsConjunction(String value, Int32 pos)
    {
        if (pos >= value.Length)
        {
            return true;
        }

        return value[pos] == ':';
    }

    private void HandleQuotedSwitch(String value, Int32 pos)
    {
        if (pos >= value.Length)
        {
            return;
        }

        var currChar = value[pos];
        // A quote preceded by a backslash stays literal and does not toggle quoting.
        if ((currChar == '"' || currChar == '\'') && !isEscape(value, pos))
        {
            this.quoted = !this.quoted;
        }
    }

    /// <summary>
    /// Records the backslash position as a side effect, so checking one position twice would record
    /// it twice.
    /// </summary>
    private bool isEscape(String value, Int32 pos)
    {
        if (pos <= 0)
        {
            return false;
        }

        var currChar = value[pos];
        // if is escape char -> replace it later
        if (value[pos - 1] == '\\' && (currChar == '"' || currChar == '\'' || currChar == '\\'))
        {
            this.escapedChars.Add(pos - 1);
            return true;
        }

        return false;
    }

    private static bool IsWhitespace(Char character)
    {
        return Char.IsWhiteSpace(character);
    }

    private static void MoveToNextSymbol(String value, ref Int32 pos)
    {
        while (pos < value.Length && IsWhitespace(value[pos]))
        {
            pos++;
        }
    }

    /// <summary>
    /// One ':'-separated part of the markup: its name and its parameters in source order, duplicate
    /// keys kept.
    /// </summary>
    public class Segment
    {
        public Segment()
        {
            this.Parameters = new List<KeyValuePair<String, String>>();
            this.Name = String.Empty;
        }

        public String Name { get; set; }

        public List<KeyValuePair<String, String>> Parameters { get; set; }
    }
}
