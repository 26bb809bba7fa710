using pdftron.PDF;
using System;
using System.Collections.Generic;
using System.Linq;

namespace quateza.Sdk.Pdf.PdfParser
{
	/// <summary>
	/// Removes the strings <see cref="FieldParser"/> found from the page content, leaving the places
	/// they took blank.
	/// </summary>
	internal class FieldRemover<T> where T : ParseResult
	{
		private readonly PDFDoc m_pdfDoc;

		internal FieldRemover(PDFDoc pdfDoc)
		{
			m_pdfDoc = pdfDoc;
		}

		/// <summary>
		/// Blanks the bounding box of every result on its page. The boxes are in the page's default
		/// matrix space, as FieldParser reports them. A page that fails is added to
		/// warningsCollection and the others go on; without a collection the failure is thrown.
		/// </summary>
		public void RemoveFields(ParseResultCollection<T> parseResult, List<Exception> warningsCollection)
		{
			if (parseResult == null)
			{
				return;
			}

			foreach (var pageResults in parseResult.GroupBy(a => a.PageNumber))
			{
				try
				{
					var page = m_pdfDoc.GetPage(pageResults.Key);
					using (var replacer = new ContentReplacer())
					{
						foreach (var result in pageResults)
						{
							var rect = Internal.Utils.ToRect(Internal.Utils.InversePosition(page.GetDefaultMatrix(), result.BoundingBox));
							rect.Inflate(1);
							replacer.AddText(rect, string.Empty);
						}

						replacer.Process(page);
					}
				}
				catch (Exception exc)
				{
					if (warningsCollection == null)
					{
						throw;
					}

					warningsCollection.Add(new ApplicationException("The parsed strings on page " + pageResults.Key + " could not be removed.", exc));
				}
			}
		}
	}
}
