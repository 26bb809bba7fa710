using System.Drawing;

namespace quateza.Sdk.Pdf
{
	/// <summary>
	/// A signature field read from a document, with its signed state, bio data, flags and image.
	/// </summary>
	public class ParsedSignatureField : SignatureField
	{
		private bool signed;

		private string bioData;

		private string bioDataCertificateInfo;

		private bool isRequired;

		private bool isReadonly;

		private Bitmap signatureImage;

		private PdfSignature.PdfSignatureLock lockInformation;

		public bool Signed
		{
			get
			{
				return signed;
			}
			set
			{
				signed = value;
			}
		}

		public string BioData
		{
			get
			{
				return bioData;
			}
			set
			{
				bioData = value;
			}
		}

		public string BioDataCertificateInfo
		{
			get
			{
				return bioDataCertificateInfo;
			}
			set
			{
				bioDataCertificateInfo = value;
			}
		}

		public bool IsRequired
		{
			get
			{
				return isRequired;
			}
			set
			{
				isRequired = value;
			}
		}

		public bool IsReadonly
		{
			get
			{
				return isReadonly;
			}
			set
			{
				isReadonly = value;
			}
		}

		public Bitmap SignatureImage
		{
			get
			{
				return signatureImage;
			}
			set
			{
				signatureImage = value;
			}
		}

		/// <summary>
		/// The lock the signature field carries, read from the document.
		/// </summary>
		public PdfSignature.PdfSignatureLock LockInformation
		{
			get
			{
				return lockInformation;
			}
			set
			{
				lockInformation = value;
			}
		}

		public ParsedSignatureField()
			: this(null)
		{
		}

		/// <summary>
		/// Only when the template is non-null, this copies Signed, BioData, BioDataCertificateInfo
		/// and IsRequired from it.
		/// </summary>
		public ParsedSignatureField(ParsedSignatureField template)
			: base(template)
		{
			if (template != null)
			{
				Signed = template.Signed;
				BioData = template.BioData;
				BioDataCertificateInfo = template.BioDataCertificateInfo;
				IsRequired = template.IsRequired;
			}
		}
	}
}
