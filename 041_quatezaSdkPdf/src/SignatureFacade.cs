using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using quateza.Sdk.Certificate;
using quateza.Sdk.Crypto.Utilities.Digests;
using quateza.Sdk.Pdf;
using quateza.Sdk.Pdf.Exceptions;
using quateza.Sdk.Pdf.PdfSignature;
using quateza.Sdk.Signing.Pkcs7;
using quateza.Sdk.Signing.Common.Timestamping;

/// <summary>
/// Entry points for preparing, signing, finalizing and timestamping PDF signatures. The static
/// constructor initializes PDFNet before any member runs.
/// </summary>
internal static class SignatureFacade
{
	/// <summary>
	/// Finds the signing certificate in the store, prepares the document, and signs the prepared
	/// data as detached CMS. Returns the finalized document bytes.
	/// </summary>
	public static byte[] CreateCmsSignature(byte[] documentData, string password, bool option, DirectoryInfo workingDirectory, SignaturePreparationConfiguration preparationConfiguration, SignatureCryptographicDataCertificateStore storeData, ICertificateStore certificateStore)
	{
		SignaturePreparationResultCms preparationResult = null;
		SignatureCryptographicDataCertificateStore.CertificateDescriptorTypes descriptorType = default(SignatureCryptographicDataCertificateStore.CertificateDescriptorTypes);
		Exception innerException = null;
		// Hash algorithm, chain and revocation data come from the store descriptor. Only the
		// signing certificate is looked up.
		SignatureCryptographicDataCertificate certificateData = new SignatureCryptographicDataCertificate
		{
			HashAlgorithm = storeData.HashAlgorithm,
			CertificateChain = storeData.CertificateChain,
			CertificateChainOcspResponses = storeData.CertificateChainOcspResponses,
			CertificateChainCrls = storeData.CertificateChainCrls
		};
		try
		{
			// Lookup is by subject or by SHA-1 thumbprint. Any other descriptor type throws inside
			// the try.
			SignatureCryptographicDataCertificateStore.CertificateDescriptorTypes type = storeData.Type;
			descriptorType = type;
			switch (descriptorType)
			{
			case SignatureCryptographicDataCertificateStore.CertificateDescriptorTypes.Subject:
				certificateData.SigningCertificate = certificateStore.FindNewestCertificateBySubject(storeData.Identifier, false, true);
				break;
			case SignatureCryptographicDataCertificateStore.CertificateDescriptorTypes.Sha1Thumbprint:
				certificateData.SigningCertificate = certificateStore.FindNewestCertificateByThumbprint(storeData.Identifier, true);
				break;
			default:
				throw new ArgumentOutOfRangeException();
			}
		}
		catch (Exception exception)
		{
			// Every lookup failure, including an unknown descriptor type, is rethrown as
			// SigningCertificateNotFoundInStoreException with the cause attached.
			innerException = exception;
			throw new SigningCertificateNotFoundInStoreException(storeData.Identifier, storeData.Type, innerException);
		}
		// A lookup that finds nothing returns null rather than throwing, so this raises the same
		// exception with no inner exception.
		if (certificateData.SigningCertificate == null)
		{
			throw new SigningCertificateNotFoundInStoreException(storeData.Identifier, storeData.Type, null);
		}
		SignaturePreparationResultCms signaturePreparationResultCms = new SignatureDocumentPreparer(documentData, password, option, workingDirectory).PrepareForExternalSigning(preparationConfiguration, certificateData, false) as SignaturePreparationResultCms;
		// Preparation must yield a CMS result. Any other type, or null, raises
		// ApplicationException.
		preparationResult = signaturePreparationResultCms ?? throw new ApplicationException(ResourceStrings.GetString(-469349917));
		// Detached: the prepared data is signed but not embedded in the encoded CMS.
		SignedCms signedCms = new SignedCms(new ContentInfo(preparationResult.Data), detached: true);
		CmsSigner cmsSigner = new CmsSigner
		{
			DigestAlgorithm = new Oid(Digest.MapDigestAlgorithmToOid(storeData.HashAlgorithm)),
			Certificate = certificateData.SigningCertificate,
			IncludeOption = X509IncludeOption.EndCertOnly
		};
		if (certificateData.CertificateChain != null)
		{
			cmsSigner.Certificates.AddRange(certificateData.CertificateChain.ToArray());
		}
		// Revocation attributes are signed when PAdES part 4 is requested or when any OCSP
		// response or CRL is supplied.
		if (preparationConfiguration.PadesPart4CompliantSignature || ((certificateData.CertificateChainOcspResponses != null && certificateData.CertificateChainOcspResponses.Count > 0) || (certificateData.CertificateChainCrls != null && certificateData.CertificateChainCrls.Count > 0)))
		{
			foreach (Org.BouncyCastle.Asn1.Cms.Attribute item in IPkcs7Signer.GetSignedAttributeTable(certificateData.CertificateChainOcspResponses, certificateData.CertificateChainCrls, null, certificateData.SigningCertificate).ToAsn1EncodableVector())
			{
				// Only the first value of each BouncyCastle attribute is carried into the signed
				// attributes.
				cmsSigner.SignedAttributes.Add(new AsnEncodedData(item.AttrType.Id, item.AttrValues[0].GetEncoded()));
			}
		}
		// silent: false lets the platform show UI, such as a key PIN prompt, while signing.
		signedCms.ComputeSignature(cmsSigner, silent: false);
		SignatureFinalizationConfigurationCms finalizationConfig = new SignatureFinalizationConfigurationCms(preparationResult)
		{
			Cms = signedCms.Encode()
		};
		return new CmsFinalizer().FinalizeSignature(finalizationConfig);
	}

	/// <summary>
	/// The result must be a SignaturePreparationResultHash. Any other type, or null, raises
	/// ApplicationException.
	/// </summary>
	public static SignaturePreparationResultHash PrepareHashSignature(byte[] documentData, string password, bool option, DirectoryInfo workingDirectory, SignaturePreparationConfiguration preparationConfiguration, SignatureCryptographicDataCertificate certificateData)
	{
		return new SignatureDocumentPreparer(documentData, password, option, workingDirectory).PrepareForExternalSigning(preparationConfiguration, certificateData, true) as SignaturePreparationResultHash ?? throw new ApplicationException(ResourceStrings.GetString(-469349917));
	}

	public static SignaturePreparationResultDocumentHash PrepareDocumentHashSignature(byte[] documentData, string password, bool option, DirectoryInfo workingDirectory, SignaturePreparationConfiguration preparationConfiguration, SignatureCryptographicDataCms cmsData)
	{
		return new SignatureDocumentPreparer(documentData, password, option, workingDirectory).PrepareForCms(preparationConfiguration, cmsData) ?? throw new ApplicationException(ResourceStrings.GetString(-469349917));
	}

	public static byte[] FinalizeHashSignature(SignatureFinalizationConfigurationHash finalizationConfiguration)
	{
		return new CmsFinalizer().FinalizeSignature(finalizationConfiguration);
	}

	public static byte[] FinalizeCmsSignature(SignatureFinalizationConfigurationCms finalizationConfiguration)
	{
		return new CmsFinalizer().FinalizeSignature(finalizationConfiguration);
	}

	public static byte[] CreateTimestamp(byte[] documentData, string password, SignatureTimestampConfiguration timestampConfiguration, Digest.DigestAlgorithms digestAlgorithm, string fieldName)
	{
		SignatureAppearanceHandler handler = new SignatureAppearanceHandler(documentData, password, true);
		return handler.CreateTimestampSignature(timestampConfiguration, digestAlgorithm, fieldName);
	}

	/// <summary>
	/// Runs once, before the first use of any member of this class.
	/// </summary>
	static SignatureFacade()
	{
		ThirdPartyLicenses.InitPdfNet();
	}
}
