using System;
using System.Drawing;

namespace quateza.Sdk.Pdf.PdfAnnotation
{
	/// <summary>
	/// Annotation data read from a document. The dates are plain values, unlike the nullable
	/// creation date in AnnotationConfiguration.
	/// </summary>
	public class AnnotationInformation
	{
		private int pageNumber;

		private RectangleF position;

		private DateTime creationDateInUtc;

		private DateTime modifiedDateInUtc;

		public int PageNumber
		{
			get
			{
				return pageNumber;
			}
			set
			{
				pageNumber = value;
			}
		}

		public RectangleF Position
		{
			get
			{
				return position;
			}
			set
			{
				position = value;
			}
		}

		/// <summary>
		/// The setter neither converts nor checks DateTime.Kind, so callers must supply UTC.
		/// </summary>
		public DateTime CreationDateInUtc
		{
			get
			{
				return creationDateInUtc;
			}
			set
			{
				creationDateInUtc = value;
			}
		}

		public DateTime ModifiedDateInUtc
		{
			get
			{
				return modifiedDateInUtc;
			}
			set
			{
				modifiedDateInUtc = value;
			}
		}
	}
}
