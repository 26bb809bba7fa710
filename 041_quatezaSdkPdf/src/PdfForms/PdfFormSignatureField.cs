#region Directives

using pdftron.PDF;
using pdftron.PDF.Annots;
using pdftron.SDF;
using System;
using System.Collections.Generic;
using System.Text;
using quateza.Sdk.Pdf.PdfSignature;

#endregion

namespace quateza.Sdk.Pdf.PdfForms
{
	/// <summary>
	/// Empty signature field with optional signature dictionary entries and lock; it gets no
	/// appearance.
	/// </summary>
	public class PdfFormSignatureField : PdfForm
	{
		#region Signature properties

		private Dictionary<string, string> _properties;

		/// <summary>
		///     Gets or sets the signature dictionary entries, e.g. Reason, Location, ContactInfo.
		///     See PdfReference rev 1.5, Table 8.6
		/// </summary>
		public Dictionary<string, string> Properties
		{
			get { return _properties; }
			set { _properties = value; }
		}

		private PdfSignatureLock _lockDictionary;

		/// <summary>
		///     Gets or sets the /Lock dictionary entry. Nearly the same as /DocMDP but supports All | Include | Exclude.
		/// </summary>
		public PdfSignatureLock PdfSignatureLock
		{
			get { return _lockDictionary; }
			set { _lockDictionary = value; }
		}

		/// <summary>
		///     True if signing is still allowed even in case document is locked by foreign signature. False if signing should
		///     not be possible after a lock is applied.
		/// </summary>
		private bool _allowLockedDocs;

		public bool AllowSigningOfLockedDocuments
		{
			get { return _allowLockedDocs; }
			set { _allowLockedDocs = value; }
		}

		#endregion

		protected override Field ToField(PDFDoc pdfDoc)
		{
			if (string.IsNullOrEmpty(Id))
				throw new ArgumentException("Field.Id cannot be empty in a signature field.", "Id");

			// The permission check runs before the field exists, so a refusal leaves the document
			// without a new field.
			PdfNetUtils.CheckDocumentPermissionsForAddingSignatureField(pdfDoc, Id, false, this.AllowSigningOfLockedDocuments);

			var field = PdfNetUtils.CreateSigField(pdfDoc, Id, false);
			var field_dict = field.GetSDFObj();

			if (Properties != null)
				foreach (var iKeyVal in Properties)
					if (string.IsNullOrEmpty(iKeyVal.Value))
						field_dict.PutString(iKeyVal.Key, string.Empty);
					else
						field_dict.PutString(iKeyVal.Key, Encoding.UTF8.GetBytes(iKeyVal.Value));

			// The /Lock entry is written only when a lock is set.
			PdfSignatureLock?.AddToField(field_dict, pdfDoc);

			return field;
		}

		#region Private Methods

		/// <summary>
		///     Create the field appearance when complete layout is available.
		/// </summary>
		internal override void CreateFieldAppearance(PDFDoc doc, Field field, Widget widget, Page page)
		{
			// Empty signature fields do not produce an appearance
		}

		#endregion
	}
}
