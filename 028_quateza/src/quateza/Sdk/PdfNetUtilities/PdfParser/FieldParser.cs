/*
 * Finds text that matches caller-supplied start/end patterns in a PDF opened from a byte buffer
 * and turns each hit into a FieldInformation carrying page number, user-space box, matched string,
 * parsed key=value parameters and an overlap flag. _Parse walks every page twice: it first
 * collects signature widget rectangles, then matches widget and free-text annotation values, and
 * finally matches extracted page text line by line through _AddRetInfo. Each hit goes through
 * _CreateFieldInformation, which strips the patterns and has _HandleParameters split parameters.
 * The static FlipSigStringRtlOrder flag is shared by all parsers and is applied when parameters
 * are stored. CheckFlipSigStringRtlOrder probes that flag with a bundled PDF.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using pdftron;
using pdftron.PDF;
using pdftron.Common;
using quateza.Sdk.PdfNetUtilities.PdfParser.Exceptions;
using quateza.Sdk.PdfNetUtilities.PdfParser.Fields;
using quateza.Sdk.PdfNetUtilities.PdfParser;
using System.Text;
using System.Text.RegularExpressions;
using quateza.Sdk.Utilities.Conversion;
using quateza.Sdk.Utilities.Types;
using Rectangle = quateza.Sdk.Utilities.Types.Rectangle;

namespace quateza.Sdk.PdfNetUtilities.PdfParser
{
	/// <summary>
	/// Class providing methods to parse a given PDF document for Signature Field id's.
	/// <br/>
	/// To start an actual parse operation, use the Parse method.
	/// </summary>
	public class FieldParser
	{
		private readonly PDFDoc _doc;
		/// <summary>
		/// Static, so one value applies to every FieldParser in the process; _HandleParameters
		/// passes it to AddParameter for each parameter it stores.
		/// </summary>
		private static bool _flipSigStringRtlOrder;

		internal FieldParser(PDFDoc doc)
		{
			_doc = doc;
		}

		/// <summary>
		/// Special flag in order to invert the string from Right-To-Left
		/// </summary>
		public static bool FlipSigStringRtlOrder
		{
			get { return _flipSigStringRtlOrder; }
			set { _flipSigStringRtlOrder = value; }
		}


		/// <summary>
		/// Checks if the signatureFieldString is rendered right-to-left or left-to-right
		/// </summary>
		public static bool CheckFlipSigStringRtlOrder()
		{
			// The flag is forced to false so the probe sees values as extracted, and the finally
			// block restores the caller's setting even if opening or parsing throws.
			var originalFlag = FlipSigStringRtlOrder;
			FlipSigStringRtlOrder = false;

			try
			{
				Stream stream = SdkResources.Get("flip_text_check.pdf");
				byte[] buffer = new byte[stream.Length];
				stream.Read(buffer, 0, (int)stream.Length);
				stream.Close();

				var parser = new FieldParser(FieldParser.TryOpenDocument(buffer, null));
				var searchPatterns = new List<ParsePattern> { new ParsePattern("sigID = ", "_E", false) };
				var sigFields = parser.Parse(searchPatterns);

				// The bundled PDF is expected to hold a field whose "hello" parameter reads
				// "Hello"; any other extracted value makes this return true.
				return sigFields[0].Parameters["hello"][0] != "Hello";
			}
			finally
			{
				FlipSigStringRtlOrder = originalFlag;
			}
		}


		/// <summary>
		/// Parses an the internally opened PDF for SignatureField id's. Will throw an exception in case of any error
		/// (security, permissions, PDF-file damaged, etc.).
		/// </summary>
		/// <param name="searchPatterns">A collection of search/replace-patterns to define which SignatureFields to
		///   search for inside your PDF, e.g. return all fields which start with &quot;Initial&quot; and end with
		///   &quot;P1&quot;.</param>
		/// <returns>A collection of SignatureFields that have been located in your PDF Document, or an empty
		///   collection if no SignatureFields at all have been located or when the search/replace-pattern is empty.</returns>
		internal FieldInformationCollection Parse(List<ParsePattern> searchPatterns)
		{
			return this.Parse(searchPatterns, out _);
		}


		internal void ParseForStampFields(FieldInformationCollection seedFields)
		{
			ParseForStampFields(seedFields, out _);
		}


		/// <summary>
		/// Parses an the internally opened PDF for SignatureField id's. Will throw an exception in case of any error
		/// (security, permissions, PDF-file damaged, etc.). Several erorrs that occur during the parsing will be returned
		/// in <paramref name="parseIssues"/>.
		/// </summary>
		/// <param name="searchPatterns">A collection of search/replace-patterns to define which SignatureFields to
		///   search for inside your PDF, e.g. return all fields which start with &quot;Initial&quot; and end with
		///   &quot;P1&quot;.</param>
		/// <returns>A collection of SignatureFields that have been located in your PDF Document, or an empty
		///   collection if no SignatureFields at all have been located or when the search/replace-pattern is empty.</returns>
		internal FieldInformationCollection Parse(List<ParsePattern> searchPatterns, out List<Exception> parseIssues)
		{
			parseIssues = new List<Exception>();
			// An empty or null pattern list returns an empty collection before
			// _CheckSearchPatterns runs, so it never raises the ArgumentException.
			if (searchPatterns == null || searchPatterns.Count < 1)
			{
				return new FieldInformationCollection();
			}

			// Throws ArgumentException when every pattern has both StartPattern and EndPattern
			// empty.
			_CheckSearchPatterns(searchPatterns);

			return _Parse(searchPatterns, parseIssues);
		}


		internal void ParseForStampFields(FieldInformationCollection seedFields, out List<Exception> parseIssues)
		{
			parseIssues = new List<Exception>();
			// Stamp handling is left to StampParser on the same open document; its problems are
			// gathered into the returned list instead of being thrown.
			StampParser parser = new StampParser(_doc);
			parser.Process(seedFields, parseIssues);
		}


		internal XmlDocument ToXml(FieldInformationCollection fields, MetricUnits unit)
		{
			return fields.ToXml(unit);
		}


		internal FieldInformationCollection FromXml(XmlDocument xml)
		{
			return new FieldInformationCollection(xml);
		}

		#region private methods
		private FieldInformationCollection _Parse(List<ParsePattern> searchPatterns, List<Exception> parseIssues)
		{
			FieldInformationCollection retInfos = new FieldInformationCollection();
			// All patterns are merged into one regex, so every later match is tested against every
			// pattern at once.
			Regex searchPatternRegex = FieldInformationCollection.ConstructRegexPattern(searchPatterns);

			// Declared outside the try so the finally block can dispose the extractor of a page
			// that was interrupted by an exception.
			TextExtractor txtTxtTron = null;
			try
			{
				PageIterator pageItor = _doc.GetPageIterator();
				while (pageItor.HasNext())
				{
					int pageNumber = pageItor.GetPageNumber();
					// A fresh extractor is made for each page and disposed at the end of that
					// page's pass.
					txtTxtTron = new TextExtractor();
					Page page = pageItor.Current();
					txtTxtTron.Begin(page);

					// collect the rectangles of the signature field widgets
					Match match;
					// First pass: gather the boxes of signature-type widgets, converted to user
					// space, so later hits can be flagged when they sit on an existing signature
					// field.
					List<RectangleD> widgetAnnotRects = new List<RectangleD>();
					int numAnnots = page.GetNumAnnots();
					for (int annotNo = 0; annotNo < numAnnots; annotNo++)
					{
						Annot annot = page.GetAnnot(annotNo);
						if (annot.IsValid() && annot.GetType() == Annot.Type.e_Widget)
						{
							Rect rect = annot.GetRect();
							// Converting with the page's default matrix puts widget boxes in the
							// same space as the text and annotation boxes compared against them.
							PdfNetHelper.DeviceToUser(page.GetDefaultMatrix(), ref rect);
							Field field = new Field(annot.GetSDFObj());
							if (field.GetType() == Field.Type.e_signature)
							{
								RectangleD rectD = PdfNetHelper.GetRectangleD(rect);
								widgetAnnotRects.Add(rectD);
							}
						}
					}

					// loop through widget and free text annotations and search their values
					for (int i = 0; i < numAnnots; i++)
					{
						Annot annot = page.GetAnnot(i);
						Annot.Type annotType = annot.GetType();

						if (annot.IsValid())
						{
							if (annotType == Annot.Type.e_Widget || annotType == Annot.Type.e_FreeText)
							{
								try
								{
									Rect bbox = annot.GetRect();
									PdfNetHelper.DeviceToUser(page.GetDefaultMatrix(), ref bbox);
									string annotStr = PdfNetHelper.GetAnnotValue(annot, annotType);
									if (!string.IsNullOrEmpty(annotStr))
									{
										match = searchPatternRegex.Match(annotStr);
										if (match != null && match.Success)
										{
											RectangleD userRect = PdfNetHelper.GetRectangleD(bbox);
											bool readOnlyAnnot = _CheckIsReadOnlyAnnot(userRect, widgetAnnotRects);
											FieldInformation fieldInfo = _CreateFieldInformation(match.Value.Trim(), searchPatterns,
												userRect, pageNumber, readOnlyAnnot, parseIssues);
											retInfos.Add(fieldInfo);
										}
									}
								}
								catch (Exception ex)
								{
									if (parseIssues != null)
									{
										parseIssues.Add(new ApplicationException("Error in formfield-search loop", ex));
									}
								}
							}
						}
					}


					// parse text - generated fields
					string pageStr = txtTxtTron.GetAsText();
					// The whole page text serves as a gate: lines are walked and re-matched one by
					// one only when the page text matches somewhere.
					match = searchPatternRegex.Match(pageStr);
					if (match.Success)
					{
						for (TextExtractor.Line curLine = txtTxtTron.GetFirstLine(); curLine.IsValid(); curLine = curLine.GetNextLine())
						{
							_AddRetInfo(curLine, searchPatternRegex, pageNumber, searchPatterns, widgetAnnotRects, page.GetDefaultMatrix(), ref retInfos, parseIssues);
						}
					}

					txtTxtTron.Dispose();
					pageItor.Next();
				}
			}
			catch (PDFNetException ex)
			{
				throw new PdfParserException(PdfParserIssue.ErrorParsingPdfDocument,
											 "Parsing PDF document failed with internal error in PDF API while " +
											 "executing the search operation. Please refer to help documentation for " +
											 "assistance.", ex);
			}
			finally
			{
				if (txtTxtTron != null)
				{
					txtTxtTron.Dispose();
				}
			}

			return retInfos;
		}


		private void _AddRetInfo(TextExtractor.Line curLine, Regex searchPatternRegex, int pageNumber,
								List<ParsePattern> searchPatterns, List<RectangleD> widgetAnnotRects, Matrix2D pageMatrix,
								ref FieldInformationCollection fields, List<Exception> parseIssues)
		{
			// Holds one box per non-empty word, in the same order the words are appended. Each
			// word is followed by exactly one space, so the count of spaces before a character
			// index is the index of that character's word.
			List<Rect> groupsBbox = new List<Rect>();
			StringBuilder lineBuilder = new StringBuilder();
			for (TextExtractor.Word curWord = curLine.GetFirstWord(); curWord.IsValid(); curWord = curWord.GetNextWord())
			{
				int wordLen = curWord.GetStringLen();
				if (wordLen > 0)
				{
					string curWordString = curWord.GetString();
					lineBuilder.Append(curWordString);
					lineBuilder.Append(' ');
					groupsBbox.Add(curWord.GetBBox());
				}
			}

			string lineString = lineBuilder.ToString();
			MatchCollection matches = searchPatternRegex.Matches(lineString);
			if (matches.Count > 0)
			{
				foreach (Match match in matches)
				{
					string matchedSigFieldString = match.Value.Trim();
					int startIdx = match.Index;
					// Example: line "Sign here sigID = 1_E " with match "sigID = 1_E" at index 10
					// gives 2 spaces before it, so word 2; the match holds 2 inner spaces, so its
					// end word is 2+2 = 4, "1_E".
					int startNumWhitespaces = _GetWhitespaceCount(lineString, startIdx);
					int endNumWhitespaces = _GetWhitespaceCount(matchedSigFieldString, matchedSigFieldString.Length - 1) + startNumWhitespaces;

					Rect pdfBbox = groupsBbox[startNumWhitespaces];
					Rect endBbox = groupsBbox[endNumWhitespaces];

					PdfNetHelper.DeviceToUser(pageMatrix, ref pdfBbox);
					PdfNetHelper.DeviceToUser(pageMatrix, ref endBbox);

					// The box runs from the first matched word's x1/y1 to the last matched word's
					// x2/y2, both in user space.
					Rect bbox = new Rect(pdfBbox.x1, pdfBbox.y1, endBbox.x2, endBbox.y2);
					RectangleD userSpaceBbox = new RectangleD(bbox.x1, bbox.y1, bbox.x2 - bbox.x1, bbox.y2 - bbox.y1);

					bool readOnlyAnnot = _CheckIsReadOnlyAnnot(userSpaceBbox, widgetAnnotRects);
					FieldInformation info = _CreateFieldInformation(matchedSigFieldString, searchPatterns, userSpaceBbox,
																	pageNumber, readOnlyAnnot, parseIssues);
					fields.Add(info);
				}
			}
		}


		private FieldInformation _CreateFieldInformation(string matchedSigFieldString, IEnumerable<ParsePattern> searchPatterns,
														 RectangleD userRect, int pageNumber, bool readOnlyAnnot, List<Exception> parseIssues)
		{
			// Replace removes every occurrence, not only the leading one. For pattern ("sigID = ",
			// "_E"), "sigID = 1_E" becomes "1". Patterns with an empty start are skipped, so
			// end-only patterns strip nothing. PatternFound keeps the unstripped string.
			string strippedMatch = matchedSigFieldString;
			foreach (ParsePattern curPattern in searchPatterns)
			{
				if (string.IsNullOrEmpty(curPattern.StartPattern))
					continue;

				if (strippedMatch.StartsWith(curPattern.StartPattern))
				{
					strippedMatch = strippedMatch.Replace(curPattern.StartPattern, string.Empty);
					if (!string.IsNullOrEmpty(curPattern.EndPattern))
						strippedMatch = strippedMatch.Replace(curPattern.EndPattern, string.Empty);
				}
			}

			FieldInformation retInfo = new FieldInformation(pageNumber, userRect, matchedSigFieldString, readOnlyAnnot);
			_HandleParameters(strippedMatch, ref retInfo, parseIssues);
			return retInfo;
		}


		/// <summary>
		/// Counts spaces at positions 1 through maxIdx, inclusive; position 0 is never checked. For
		/// "Sign here sigID" with maxIdx 10, it finds spaces at 4 and 9 and returns 2.
		/// </summary>
		private int _GetWhitespaceCount(string inputString, int maxIdx)
		{
			int matchCount = 0;
			int idx = 0;
			while (maxIdx > idx && idx >= 0)
			{
				idx = inputString.IndexOf(' ', idx + 1, maxIdx - idx);
				if (idx > -1) matchCount++;
			}
			return matchCount;
		}


		private void _HandleParameters(string sigFieldString, ref FieldInformation fieldinfo, List<Exception> parseIssues)
		{
			// Matches key = value, where the value is word characters optionally joined by one of
			// - _ . / to more word characters. A match always holds an '=', so it is never empty.
			Regex parameterRegex = new Regex(@"\w*\s*\=\s*\w*[-_./.]?\w*");
			MatchCollection matches = parameterRegex.Matches(sigFieldString);

			foreach (Match match in matches)
			{
				string curParam = match.Value;
				string[] parameterParts = curParam.Split('=');
				if (parameterParts.Length == 2)
				{
					// Only the key is trimmed. For "page = 3", key "page" and value " 3" are
					// passed on with the current flip flag.
					parameterParts[0] = parameterParts[0].Trim();
					fieldinfo.AddParameter(parameterParts[0], parameterParts[1], FlipSigStringRtlOrder);
				}
				else if (parseIssues != null)
				{
					parseIssues.Add(new ApplicationException(string.Format("Unrecognized parameter '{0}'. Splitting found '{1}' parts.",
																		   curParam, (parameterParts.Length - 1))));
				}
			}
		}


		/// <summary>
		/// Requires at least one pattern with a non-empty start or end.
		/// </summary>
		private void _CheckSearchPatterns(IEnumerable<ParsePattern> searchPatterns)
		{
			bool found = false;
			foreach (ParsePattern curPattern in searchPatterns)
			{
				if (string.IsNullOrEmpty(curPattern.StartPattern) && string.IsNullOrEmpty(curPattern.EndPattern))
					continue;

				found = true;
			}

			if (!found) throw new ArgumentException("At least one search pattern i.e. start or end pattern is required.");
		}


		/// <summary>
		/// Both coordinates are rounded to whole numbers, so the 0.1 tolerance means equal after
		/// rounding. For example, left values 100.4 and 99.6 both round to 100 and count as the
		/// same. Width and height are not compared.
		/// </summary>
		private bool _CheckIsReadOnlyAnnot(RectangleD curRect, IEnumerable<RectangleD> annotRects)
		{
			foreach (RectangleD curWidgetAnnot in annotRects)
			{
				if (Math.Abs(Math.Round(curRect.Left) - Math.Round(curWidgetAnnot.Left)) < 0.1)
				{
					if (Math.Abs(Math.Round(curRect.Top) - Math.Round(curWidgetAnnot.Top)) < 0.1)
					{
						return true;
					}
				}
			}
			return false;
		}
		#endregion


        #region static methods
        /// <summary>
        /// The returned document belongs to the caller. A null password is treated as empty. When
        /// the security handler cannot be set up, an empty password yields PasswordRequired and any
        /// other password yields InvalidPassword.
        /// </summary>
        internal static PDFDoc TryOpenDocument(byte[] docBuffer, string password)
        {
            PDFDoc doc = null;
            try
            {
                doc = new PDFDoc(docBuffer, docBuffer.Length);
            }
            catch (Exception e)
            {
                if (doc != null)
                {
                    doc.Close();
                    doc.Dispose();
                }

                throw new PdfParserException(PdfParserIssue.FailedReadingDocumentContent, PdfParserIssue.FailedReadingDocumentContent.ToString(), e);
            }

            if (password == null) password = string.Empty;
            if (!doc.InitStdSecurityHandler(password))
            {
                if (password == string.Empty)
                    throw new PdfParserException(PdfParserIssue.PasswordRequired, "Failed to initialise document. Password is probably required.");
                else
                    throw new PdfParserException(PdfParserIssue.InvalidPassword, "Failed to initialise document. Password is probably wrong.");
            }
            return doc;
        }

        #endregion
    }
}
