/*
 * Holds one marker pair for FieldParser. ParseResultCollection.GenerateRegExForPatterns joins
 * patterns into one regex, matching from the start through the nearest end when an end is set, and
 * drops any pattern whose start and end are both blank.
 */
namespace quateza.Sdk.Pdf.PdfParser
{
    /// <summary>
    /// A supporting-class for the 'PdfParser'
    /// 
    /// Describes a single Parse-Pattern
    /// </summary>
    public class ParsePattern
    {
        public ParsePattern(string startPattern, string endPattern, bool searchEntireWordOnly = false)
        {
            StartPattern = startPattern;
            EndPattern = endPattern;
            SearchEntireWordOnly = searchEntireWordOnly;
        }
        
        private string _startPattern;
        public string StartPattern
        {
            get { return _startPattern; }
            set { _startPattern = value; }
        }
        
        private string _endPattern;

        public string EndPattern
        {
            get { return _endPattern; }
            set { _endPattern = value; }
        }

        /// <summary>
        /// Read only when EndPattern is empty; the start is then wrapped in optional word-edge
        /// groups.
        /// </summary>
        private bool _searchEntireWordOnly = false;

        public bool SearchEntireWordOnly
        {
            get { return _searchEntireWordOnly; }
            set { _searchEntireWordOnly = value; }
        }
    }
}
