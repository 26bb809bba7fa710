using System;
using pdftron.PDF;
using pdftron.SDF;

/// <summary>
/// Prepares an empty signature field on a page and maps digest algorithms to their identifier
/// strings.
/// </summary>
internal sealed class SignatureAppearanceHandler : SignatureFieldBase
{
	/// <summary>
	/// Returns the byte range computed over the new signature dictionary. The widget is disposed
	/// only after that range is computed.
	/// </summary>
	private SignatureFieldBase.SignedContentParts PrepareSignatureField(PDFDoc document, int pageNumber, string fieldName)
	{
		Obj signatureDict = default(Obj);
		using (Annot widget = CreateWidgetAnnot(document, pageNumber, fieldName, null))
		{
			// The widget gets an empty appearance before the signature dictionary is attached. The
			// appearance object is disposed right after it is set.
			using (Obj obj = PdfUtilities.CreateEmptyAppearance(document))
			{
				widget.SetAppearance(obj);
			}
			signatureDict = CreateSignatureDict(widget, document, ResourceStrings.GetString(-469350140), ResourceStrings.GetString(-469350119));
			return ComputeByteRange(document, signatureDict);
		}
	}

	/// <summary>
	/// Returns dotted OID strings; the SHA3 entries come from resource strings. Any algorithm not
	/// listed throws ArgumentOutOfRangeException.
	/// </summary>
	protected string GetDigestName(quateza.Sdk.Crypto.Utilities.Digests.Digest.DigestAlgorithms digestAlgorithm)
	{
		return digestAlgorithm switch
		{
			quateza.Sdk.Crypto.Utilities.Digests.Digest.DigestAlgorithms.Sha3_256 => ResourceStrings.GetString(-469350102), 
			quateza.Sdk.Crypto.Utilities.Digests.Digest.DigestAlgorithms.Sha3_512 => ResourceStrings.GetString(-469350075), 
			quateza.Sdk.Crypto.Utilities.Digests.Digest.DigestAlgorithms.Md5 => "1.2.840.113549.2.5", 
			quateza.Sdk.Crypto.Utilities.Digests.Digest.DigestAlgorithms.Ripe160 => "1.3.36.3.2.1", 
			quateza.Sdk.Crypto.Utilities.Digests.Digest.DigestAlgorithms.Sha1 => "1.3.14.3.2.26", 
			quateza.Sdk.Crypto.Utilities.Digests.Digest.DigestAlgorithms.Sha224 => "2.16.840.1.101.3.4.2.4", 
			quateza.Sdk.Crypto.Utilities.Digests.Digest.DigestAlgorithms.Sha256 => "2.16.840.1.101.3.4.2.1", 
			quateza.Sdk.Crypto.Utilities.Digests.Digest.DigestAlgorithms.Sha384 => "2.16.840.1.101.3.4.2.2", 
			quateza.Sdk.Crypto.Utilities.Digests.Digest.DigestAlgorithms.Sha512 => "2.16.840.1.101.3.4.2.3", 
			_ => throw new ArgumentOutOfRangeException(ResourceStrings.GetString(-469350052)), 
		};
	}
}
