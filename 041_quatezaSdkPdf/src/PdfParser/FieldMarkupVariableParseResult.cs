/*
 * Extracts a variable definition of the form #name=content from Value into Name and Content, which
 * string results use for substitution.
 */
namespace quateza.Sdk.Pdf.PdfParser;

using System.Text.RegularExpressions;
using quateza.Sdk.Pdf;

public class FieldMarkupVariableParseResult : ParseResult
{
    /// <summary>
    /// The name is one or more word characters; the content is the rest of the line after the '='.
    /// </summary>
    static readonly Regex regex = new Regex(@"#([\w]+)=(.*)", RegexOptions.Compiled);

    /// <summary>
    /// Takes page, bounding box, pattern, value and field state of another result.
    /// </summary>
    public FieldMarkupVariableParseResult(ParseResult template)
        : base(template.PageNumber, template.BoundingBox, template.PatternFound, template.Value, template.SigFieldAlreadyExists)
    {
    }

    public void ParseVariable()
    {
        this.Name = string.Empty;
        this.Content = string.Empty;

        var value = this.Value ?? string.Empty;
        var matches = FieldMarkupVariableParseResult.regex.Matches(value);

        // A value with no match, or with several, such as definitions on separate lines since '.'
        // stops at a line break, leaves both fields empty; "#city=Berlin" gives city and Berlin.
        if (matches.Count != 1)
        {
            return;
        }

        var groups = matches[0].Groups;
        if (groups.Count != 3)
        {
            return;
        }

        this.Name = groups[1].Value;
        this.Content = groups[2].Value;
    }

    public string Name;
    public string Content;
}
