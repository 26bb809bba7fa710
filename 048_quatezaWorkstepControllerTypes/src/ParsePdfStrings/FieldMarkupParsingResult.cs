namespace quateza.WorkstepController.Types.ParsePdfStrings
{
    /// <summary>
    /// XML names and comment texts of parsed field markups and sig strings. Segment and
    /// Segments (an XPath from the field markup) are the name segments are written with; the
    /// others are their member names.
    /// </summary>
    internal static class FieldMarkupParsingResult
    {
        internal static class Xml
        {
            public const string Name = "Name";
            public const string Parameter = "Parameter";
            public const string Required = "Required";
            public const string Segment = ParsedFieldMarkupSegment.XmlRoot;
            public const string Segments = ParsedFieldMarkupSegment.XmlRoot;
            public const string PageNumber = "PageNumber";
            public const string Pattern = "Pattern";
            public const string X = "X";
            public const string Y = "Y";
            public const string Width = "Width";
            public const string Height = "Height";
        }

        internal static class Comments
        {
            public const string PageNumber = "PageNumber";
            public const string Pattern = "Pattern";
            public const string ReadOnly = "ReadOnly";
            public const string X = "X";
            public const string Y = "Y";
            public const string Width = "Width";
            public const string Height = "Height";
        }
    }

    /// <summary>
    /// XML names of the result of sig string parsing; the element names are the XmlRoot names
    /// of the classes that write them.
    /// </summary>
    internal static class SigStringParsingResult
    {
        internal static class Xml
        {
            public const string ElementRoot = "SigStringParsingResult";
            public const string ResponseMessage = "ResponseMessage";
            public const string ErrorDetails = "ErrorDetails";
            public const string SigStringElementName = ParsedSigString.XmlRoot;
            public const string FieldMarkupElementName = ParsedFieldMarkupString.XmlRoot;
        }
    }

    /// <summary>
    /// XML names and comment texts of one string to parse for; the element is written with the
    /// XmlRoot name of ParsePdfStringsEntry.
    /// </summary>
    internal static class SigStringForParsing
    {
        internal static class Xml
        {
            public const string ElementName = ParsePdfStringsEntry.XmlRoot;
            public const string StartPattern = "StartPattern";
            public const string EndPattern = "EndPattern";
            public const string ClearString = "ClearString";
            public const string SearchEntireWord = "SearchEntireWord";
            public const string ParameterFormat = "ParameterFormat";
        }

        internal static class Comments
        {
            public const string StartPattern = "StartPattern";
            public const string EndPattern = "EndPattern";
            public const string ClearString = "ClearString";
            public const string SearchEntireWord = "SearchEntireWord";
            public const string ParameterFormat = "ParameterFormat";
        }
    }
}
