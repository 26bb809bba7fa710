/*
 * Holds one start and end pattern pair, plus a whole-word flag that defaults to false; FieldParser
 * builds its search expression from these pairs and strips matched start and end text from each
 * hit.
 */
namespace quateza.Sdk.Pdf.PdfParser
{
	public class ParsePattern
	{
		public ParsePattern(string startPattern, string endPattern, bool searchEntireWordOnly = false)
		{
			StartPattern = startPattern;
			EndPattern = endPattern;
			SearchEntireWordOnly = searchEntireWordOnly;
		}

		string startPattern;
		public string StartPattern
		{
			get { return this.startPattern; }
			set { this.startPattern = value; }
		}

		string endPattern;
		public string EndPattern
		{
			get { return this.endPattern; }
			set { this.endPattern = value; }
		}

		bool searchEntireWordOnly;
		public bool SearchEntireWordOnly
		{
			get { return this.searchEntireWordOnly; }
			set { this.searchEntireWordOnly = value; }
		}
	}
}
