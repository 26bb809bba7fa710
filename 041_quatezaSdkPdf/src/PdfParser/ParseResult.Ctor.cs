namespace quateza.Sdk.Pdf.PdfParser
{
    using quateza.Sdk.Utilities.Types;

    public partial class ParseResult
    {
        /// <summary>
        /// A pattern found on a page (1-based) inside the given bounding box, with the value it
        /// encloses.
        /// </summary>
        public ParseResult(int page, RectangleD bbox, string patternFound, string value, bool sigFieldAlreadyExists = false)
        {
            SetPageNumber(page);
            BoundingBox = bbox;
            PatternFound = patternFound;
            Value = value;
            SigFieldAlreadyExists = sigFieldAlreadyExists;
        }
    }

    /// <summary>
    /// Stands in for the missing sig-string settings class: the pattern of one "name=value"
    /// parameter, as the other copy of the parser (SigStringParseResult.2.cs) writes it.
    /// </summary>
    internal static class SigString
    {
        public const string FORM_PARAMETER_PATTERN = @"\s*\w+\s*=[^\;]+";
    }
}
