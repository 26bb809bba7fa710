using System;
using quateza.Sdk.Pdf.PdfSignature;

namespace quateza.Sdk.Pdf.Exceptions
{
	/// <summary>
	/// Raised when no signing certificate can be obtained from the store. Keeps the identifier and
	/// its type for callers.
	/// </summary>
	public class SigningCertificateNotFoundInStoreException : ApplicationException
	{
		private string identifier;

		private SignatureCryptographicDataCertificateStore.CertificateDescriptorTypes identifierType;

		public string Identifier => identifier;

		public SignatureCryptographicDataCertificateStore.CertificateDescriptorTypes IdentifierType => identifierType;

		/// <summary>
		/// The message is formatted with the identifier type first and the identifier second. The
		/// inner exception is null when the lookup simply found nothing.
		/// </summary>
		public SigningCertificateNotFoundInStoreException(string identifier, SignatureCryptographicDataCertificateStore.CertificateDescriptorTypes identifierType, Exception innerException)
			: base(string.Format(ResourceStrings.GetString(-469347351), identifierType, identifier), innerException)
		{
			SetIdentifier(identifier);
			SetIdentifierType(identifierType);
		}

		public SigningCertificateNotFoundInStoreException(string identifier, SignatureCryptographicDataCertificateStore.CertificateDescriptorTypes identifierType)
			: this(identifier, identifierType, null)
		{
		}

		private void SetIdentifier(string value)
		{
			identifier = value;
		}

		private void SetIdentifierType(SignatureCryptographicDataCertificateStore.CertificateDescriptorTypes value)
		{
			identifierType = value;
		}
	}
}
