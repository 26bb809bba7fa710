/*
 * Finds text matching a regular expression in a PDFNet document and returns each hit with its
 * page, rectangle and a copy with its patterns stripped. The private ParseDocument first scans
 * every page's widget and free-text annotations, collecting signature field rectangles and
 * annotation hits, then runs a TextSearch over page content. A hit is flagged when its rounded
 * top-left corner matches a signature rectangle on its page.
 */
using pdftron.Common;
using pdftron.PDF;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using quateza.Sdk.Licensing;
using quateza.Sdk.Pdf.PdfParser.Internal;
using quateza.Sdk.Resource;
using quateza.Sdk.Utilities.Types;

namespace quateza.Sdk.Pdf.PdfParser
{
	public class FieldParser
	{
		/// <summary>
		/// Matches an http, https or ftp scheme with slashes, or a www or mailto prefix, then
		/// non-whitespace up to the last word boundary, so trailing punctuation is dropped.
		/// </summary>
		public const string HyperlinkRegEx = @"(((http|ftp|https):\/\/)|(www.|mailto:)){1}[^\s]+\b";

		private readonly PDFDoc m_pdfDoc;

		/// <summary>
		/// Static, so one value holds for every parser in the process; CheckFlipSigStringRtlOrder
		/// overwrites it while probing and restores it afterwards.
		/// </summary>
		public static bool FlipSigStringRtlOrder { get; set; }

		internal FieldParser(PDFDoc pdfDoc)
		{
			m_pdfDoc = pdfDoc;
		}

		/// <summary>
		/// Returns true when parsing the bundled template with flipping off does not give the
		/// expected text for its first hit.
		/// </summary>
		public static bool CheckFlipSigStringRtlOrder()
		{
			const string pdfResourceFileName =
				@"/pdf/templates/FlipBidirectionalContentCheckTemplate.pdf";
			var origFlipSigStringRtlOrder = FlipSigStringRtlOrder;
			// Forced off so the probe sees the raw extraction order; the finally block restores it
			// even if loading, parsing or indexing throws.
			FlipSigStringRtlOrder = false;

			try
			{
				var pdfStream = SdkResources.Get(pdfResourceFileName);
				var fileBytes = new byte[pdfStream.Length];
				pdfStream.Read(fileBytes, 0, (int) pdfStream.Length);
                pdfStream.Close();
				
                using (var doc = new PDFDoc(fileBytes, fileBytes.Length))
				{
					doc.InitStdSecurityHandler(string.Empty);

					var fp = new FieldParser(doc);

					var parsePatterns = new List<ParsePattern>
					{
						new ParsePattern("ابوت:", @"ابوت:"),
					};
					var helloWorldParseResult = fp.ParseDocument(parsePatterns);

					var sigStringParseResult = new SigStringParseResult(helloWorldParseResult[0]);
					sigStringParseResult.ParseParameters(null);
					// Any difference from the fixed expected string means the extracted order
					// needs flipping.
					var needsFlip = sigStringParseResult.Parameters["text"][0] != "ﺑﻮﺗﺎ";

					// Restored after the result is built so the caller's setting applies from
					// here on; the finally block covers the paths that throw.
					FlipSigStringRtlOrder = origFlipSigStringRtlOrder;

					return needsFlip;
				}
			}
			finally
			{
				FlipSigStringRtlOrder = origFlipSigStringRtlOrder;
			}
		}

		internal ParseResultCollection<ParseResult> ParseDocument(List<ParsePattern> parsePatterns,
			List<Exception> exceptions = null)
		{
			// No patterns gives an empty collection; patterns whose start and end are all empty
			// throw instead.
			if (parsePatterns == null || parsePatterns.Count < 1)
			{
				return new ParseResultCollection<ParseResult>();
			}

			if (!parsePatterns.Any(m => !string.IsNullOrEmpty(m.StartPattern) || !string.IsNullOrEmpty(m.EndPattern)))
			{
				throw new ArgumentException("At least one parse pattern is to be defined.");
			}

			var regex = ParseResultCollection<ParseResult>.GenerateRegExForPatterns(parsePatterns);
			// True adds raw text search mode to the content search pass.
			return ParseDocument(parsePatterns, regex, exceptions, true);
		}

		internal ParseResultCollection<ParseResult> ParseForHyperlinks(List<Exception> exceptions = null)
		{
			var parsePatterns = new List<ParsePattern>();
			var regex = new Regex(HyperlinkRegEx);

			var result = ParseDocument(parsePatterns, regex, exceptions, false);
			return result;
		}

		private ParseResultCollection<ParseResult> ParseDocument(List<ParsePattern> parsePatterns, Regex regex,
			List<Exception> exceptions, bool removeParsePatterns)
		{
			var parseResults = new ParseResultCollection<ParseResult>();

			// Keyed by page number; content hits look up their page here, so every page's
			// annotations are scanned before the text search begins.
			var fieldRectPositionDict = new Dictionary<int, List<RectangleD>>();
			using (var pageIterator = m_pdfDoc.GetPageIterator())
			{
				while (pageIterator.HasNext())
				{
					var currentPageNumber = pageIterator.GetPageNumber();
					var page = pageIterator.Current();
					fieldRectPositionDict.Add(currentPageNumber,
						GetFieldPositions(parsePatterns, exceptions, page, regex, currentPageNumber, parseResults));
					pageIterator.Next();
				}
			}

			using (var highlightData = new Highlights())
			using (var textSearch = new TextSearch())
			{
				var textSearchMode = (int) (TextSearch.SearchMode.e_reg_expression |
				                            TextSearch.SearchMode.e_case_sensitive |
				                            TextSearch.SearchMode.e_highlight);
				if (removeParsePatterns)
				{
					textSearchMode |= (int) TextSearch.SearchMode.e_raw_text_search;
				}

				// If the search cannot start, the error is recorded when a list was given and only
				// annotation hits are returned.
				if (!textSearch.Begin(m_pdfDoc, regex.ToString(), textSearchMode, -1, -1))
				{
					exceptions?.Add(new Exception(
						string.Format(
							"The TextSearch algorithm cannot find a combination of pattern(s): '{1}' with the regular expression: '{0}'.",
							regex, string.Join(", ", parsePatterns.Select(p => $"'{p.StartPattern}' '{p.EndPattern}'")))));
					return parseResults;
				}
				
				var pageNumber = 0;
				var replacementString = string.Empty;
				var platformHighlightData = string.Empty;
				while (textSearch.Run(ref pageNumber, ref replacementString, ref platformHighlightData,
					highlightData) == TextSearch.ResultCode.e_found)
				{
					// An empty match ends the whole search; hits found so far are still returned.
					if (string.IsNullOrWhiteSpace(replacementString))
					{
						exceptions?.Add(new Exception(string.Format(
							"The TextSearch algorithm cannot parse content for the regular expression: '{0}' with a combination of pattern(s): '{1}'.",
							regex,
							string.Join(", ", parsePatterns.Select(p => $"'{p.StartPattern}' '{p.EndPattern}'")))));
						return parseResults;
					}

					highlightData.Begin(m_pdfDoc);
					// Seeded with extreme values so the first quad sets the bounds. A quad is four
					// x,y corners: (10,20, 50,20, 50,30, 10,30) gives x 10 to 50 and y 20 to 30,
					// and a multi-line match grows to the box around all its quads.
					double x1 = int.MaxValue;
					double x2 = int.MinValue;
					double y1 = int.MaxValue;
					double y2 = int.MinValue;
					if (!highlightData.HasNext())
					{
						exceptions?.Add(new Exception(string.Format(
							"The TextSearch algorithm cannot parse quads content under highlight for the regular expression: '{0}' with a combination of pattern(s): '{1}'.",
							regex,
							string.Join(", ", parsePatterns.Select(p => $"'{p.StartPattern}' '{p.EndPattern}'")))));
						return parseResults;
					}

					while (highlightData.HasNext())
					{
						var quads = highlightData.GetCurrentQuads();
						x1 = Math.Min(x1, Math.Min(Math.Min(Math.Min(quads[0], quads[2]), quads[4]), quads[6]));
						x2 = Math.Max(x2, Math.Max(Math.Max(Math.Max(quads[0], quads[2]), quads[4]), quads[6]));
						y1 = Math.Min(y1, Math.Min(Math.Min(Math.Min(quads[1], quads[3]), quads[5]), quads[7]));
						y2 = Math.Max(y2, Math.Max(Math.Max(Math.Max(quads[1], quads[3]), quads[5]), quads[7]));
						highlightData.Next();
					}

					var entireRect = new pdftron.PDF.Rect(x1, y1, x2, y2);
					// Moved through the page's default matrix into the same space as the
					// annotation rectangles it is compared with.
					Internal.Utils.TransformPosition(m_pdfDoc.GetPage(pageNumber).GetDefaultMatrix(), ref entireRect);

					var location = new RectangleD(entireRect.x1, entireRect.y1, entireRect.x2 - entireRect.x1,
						entireRect.y2 - entireRect.y1);

					var isWithinField = PositionIsWithinFieldRect(location, fieldRectPositionDict[pageNumber]);
					var result = PrepareTextSearchParseResult(replacementString, parsePatterns, location,
						pageNumber, isWithinField);
					parseResults.Add(result);
				}
			}
			return parseResults;
		}

		private List<RectangleD> GetFieldPositions(List<ParsePattern> parsePatterns, List<Exception> exceptions,
			Page page, Regex regex, int pageNumber, ParseResultCollection<ParseResult> parseResults)
		{
			var fieldRectPositionDict = new List<RectangleD>();

			var numAnnots = page.GetNumAnnots();
			for (var i = 0; i < numAnnots; i++)
			{
				using (var annot = page.GetAnnot(i))
				{
					if (!annot.IsValid())
					{
						continue;
					}

					var type = annot.GetType();
					if (type == Annot.Type.e_Widget || type == Annot.Type.e_FreeText)
					{
						var extNormalized = annot.GetRect();
						Internal.Utils.TransformPosition(page.GetDefaultMatrix(), ref extNormalized);

						using (var field = new Field(annot.GetSDFObj()))
						{
							// Only signature fields are recorded as target rectangles; other
							// widgets and free-text annotations still have their text matched
							// below.
							if (field.IsValid() && field.GetType() == Field.Type.e_signature)
							{
								var rect = Internal.Utils.ToRectangle(extNormalized);
								fieldRectPositionDict.Add(rect);
							}
						}

						try
						{
							var annotText = Internal.Utils.GetAnnotText(annot, type);
							if (!string.IsNullOrEmpty(annotText))
							{
								var match = regex.Match(annotText);
								if (match.Success)
								{
									var rect = Internal.Utils.ToRectangle(extNormalized);
									// Compared only with signature rectangles already collected
									// from lower-indexed annotations on this page.
									var isWithinField = PositionIsWithinFieldRect(rect, fieldRectPositionDict);
									// Only the first match in the annotation text is used, trimmed
									// of surrounding whitespace.
									var result = PrepareTextSearchParseResult(match.Value.Trim(), parsePatterns, rect,
										pageNumber, isWithinField);
									parseResults.Add(result);
								}
							}
						}
						catch (Exception exc)
						{
							// A failing annotation is recorded and skipped, and the scan goes on
							// with the next one.
							exceptions?.Add(new ApplicationException("Text cannot be extracted for the annotation.", exc));
						}
					}
				}
			}

			return fieldRectPositionDict;
		}

		private ParseResult PrepareTextSearchParseResult(string value, IEnumerable<ParsePattern> parsePatterns,
			RectangleD rect, int pageNumber, bool isWithinField)
		{
			ParsePattern matchingPattern = default(ParsePattern);
			var toBeRemoved = value;
			foreach (var parsePattern in parsePatterns)
			{
				if (string.IsNullOrEmpty(parsePattern.StartPattern))
				{
					continue;
				}

				matchingPattern = parsePattern;
				// Patterns run in order against the already stripped text; on a prefix match every
				// occurrence of the start and end pattern is removed. For example "SIG:name;" with
				// ("SIG:", ";") leaves "name", while the result still keeps the original value.
				if (!toBeRemoved.StartsWith(matchingPattern.StartPattern))
				{
					continue;
				}

				toBeRemoved = toBeRemoved.Replace(matchingPattern.StartPattern, string.Empty);
				if (!string.IsNullOrEmpty(matchingPattern.EndPattern))
				{
					toBeRemoved = toBeRemoved.Replace(matchingPattern.EndPattern, string.Empty);
				}
			}
			return new ParseResult(pageNumber, rect, value, toBeRemoved, isWithinField);
		}

		private bool PositionIsWithinFieldRect(RectangleD location, IEnumerable<RectangleD> fieldRectPositions)
		{
			foreach (var fieldRectPosition in fieldRectPositions)
			{
				// Both sides are rounded to whole units first, so the test is exact equality after
				// rounding: a Left of 100.4 and one of 99.6 both round to 100 and match.
				if (Math.Abs(Math.Round(location.Left) - Math.Round(fieldRectPosition.Left)) < 0.1)
				{
					if (Math.Abs(Math.Round(location.Top) - Math.Round(fieldRectPosition.Top)) < 0.1)
					{
						return true;
					}
				}
			}
			return false;
		}
	}
}
