using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace quateza.Sdk.Pdf.PdfSignature
{
	public class SignaturePreparationConfiguration
	{
		public SignatureInformation SignatureInformation { get; set; }

		public string ExistingSignatureFieldName { get; set; }

		public SignatureLocation SignatureLocation { get; set; }

		public bool PdfACompliantSignature { get; set; }

		/// <summary>
		/// Leaves the signing time out of the CMS and adds PAdES extension level 2.
		/// </summary>
		public bool PadesPart4CompliantSignature { get; set; }

		///	required to retrieve a timestamp from the timestamp server
		public Signing.Common.Timestamping.SignatureTimestampConfiguration SignatureTimestampConfiguration { get; set; }

		///	can be added with an existing signature annotation
		public PdfSignatureLock PdfSignatureLock { get; set; }

		/// <summary>
		/// Passed to the check of the existing signature field name.
		/// </summary>
		public bool AllowSigningOfLockedDocuments { get; set; }
	}
}
