/*
 * Holds a start pattern, an end pattern and a flag for whole-word-only matching, with no logic of
 * its own.
 */
using quateza.Sdk.Utilities;

namespace quateza.Sdk.PdfNetUtilities.PdfParser
{
    public class ParsePattern
    {
        public string StartPattern { get; set; }
        public string EndPattern { get; set; }
        public bool SearchEntireWordOnly { get; set; }
    }
}
