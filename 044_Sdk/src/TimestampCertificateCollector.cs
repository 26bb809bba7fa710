/*
 * Gathers X.509 certificates from a CMS signed-data object into one de-duplicated list. It reads
 * the object's own certificate store first, then walks each chosen signer. For each signer it
 * reads the certificate-values unsigned attribute, the certificates embedded in its timestamp
 * tokens, and recursively its counter signatures. Every step appends to one shared list, which is
 * returned as is.
 */
using System;
using System.Collections.Generic;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Pkcs;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Cms;
using Org.BouncyCastle.X509;
using quateza.Sdk.Signing.Common.Timestamping;
using Log = quateza.Sdk.SdkLogging;

internal sealed class TimestampCertificateCollector {
    /// <summary>
    /// Source structure read by both collect methods; set once in the constructor.
    /// </summary>
    private readonly CmsSignedData _signedData;

    /// <summary>
    /// Shared accumulator for every extraction step. It is never cleared, so each further collect
    /// call adds to and returns this same list instance.
    /// </summary>
    private readonly List<X509Certificate> _certificatesToValidate = new List<X509Certificate>();

    public TimestampCertificateCollector(CmsSignedData signedData)
    {
        _signedData = signedData;
    }

    /// <summary>
    /// Covers the store plus only the given signer and its counter signatures; whether
    /// signerInformation belongs to _signedData is not checked.
    /// </summary>
    public List<X509Certificate> CollectCertificates(SignerInformation signerInformation)
    {
        ExtractCertificates(_signedData);
        ExtractSingleSignerInfo(signerInformation);
        return _certificatesToValidate;
    }

    public List<X509Certificate> CollectAllCertificates()
    {

        ExtractCertificates(_signedData);

        // Only top-level signers are listed here; counter signers are reached through the
        // recursion in ExtractCounterSignatures.
        foreach (SignerInformation signerInformation in _signedData.GetSignerInfos().GetSigners())
        {
            ExtractSingleSignerInfo(signerInformation);
        }

        return _certificatesToValidate;
    }


    /// <summary>
    /// Fixed order: certificate values, then timestamp tokens, then counter signatures, so a
    /// signer's certificates precede those of its counter signers in the list.
    /// </summary>
    private void ExtractSingleSignerInfo(SignerInformation signerInformation)
    {
#pragma warning disable 618
        ExtractCompleteCertificates(signerInformation);  // This extracts all certificates
        ExtractCertificatesAndCrls(signerInformation);
        ExtractCounterSignatures(signerInformation);
#pragma warning restore 618
    }

    private void AddCertificateIfNew(X509Certificate certificate)
    {
        // Linear Contains scan, so each add costs O(n); a duplicate keeps the position of its
        // first occurrence.
        if (!_certificatesToValidate.Contains(certificate))
            _certificatesToValidate.Add(certificate);
    }

    private void ExtractCertificates(CmsSignedData egidaSignature)
    {
        // EnumerateMatches(null) yields every certificate in the store, with no filtering.
        foreach (X509Certificate certificate in egidaSignature.GetCertificates().EnumerateMatches(null))
        {
            AddCertificateIfNew(certificate);
        }
    }

    /// <summary>
    /// The next certificates after the signer‘s certificate in the certification path, also the certificates that
    /// were used to sign the time stamp tokens.
    /// </summary>
    private void ExtractCompleteCertificates(SignerInformation signerInformation)
    {
        // A signer without unsigned attributes, or without the certificate-values attribute, adds
        // nothing.
        if (signerInformation.UnsignedAttributes == null)
            return;
        Org.BouncyCastle.Asn1.Cms.Attribute completeCertificateAttribute = signerInformation.UnsignedAttributes[PkcsObjectIdentifiers.IdAAEtsCertValues];
        if (completeCertificateAttribute == null)
            return;

        // Only the first attribute value is read; each element of that sequence is parsed
        // separately.
        Asn1Sequence certSeq = (Asn1Sequence)completeCertificateAttribute.AttrValues[0];
        for (int i = 0; i < certSeq.Count; i++)
        {
            try
            {
                AddCertificateIfNew(new X509Certificate(X509CertificateStructure.GetInstance(certSeq[i])));
            }
            catch (Exception ex)
            {
                // An entry that fails to parse is logged and skipped, so the remaining entries are
                // still collected.
                Log.Log("ExtractCompleteCertificates: " + ex.Message, null);
            }
        }
    }


    private void ExtractCertificatesAndCrls(SignerInformation signerInformation)
    {
        AddContentTimestampCertificates(signerInformation);
        AddUnsignedTimestampCertificates(signerInformation);
    }

    protected void AddContentTimestampCertificates(SignerInformation signerInfo)
    {
        if (signerInfo.SignedAttributes != null)
        {
            // The content timestamp is looked up among signed attributes, unlike the tokens read
            // in AddUnsignedTimestampCertificates.
            Org.BouncyCastle.Asn1.Cms.Attribute timestampTokenAttribute = signerInfo.SignedAttributes[PkcsObjectIdentifiers.IdAAEtsContentTimestamp];
            ExtractTimestampCertificatesAndCrls(timestampTokenAttribute);
        }
    }

    private void ExtractTimestampCertificatesAndCrls(Org.BouncyCastle.Asn1.Cms.Attribute timestampTokenAttribute)
    {
        if (timestampTokenAttribute != null)
        {
            // Adds every certificate carried inside the token returned by
            // AttributeToTimestampToken.
            foreach (X509Certificate certificate in TimeStampValidator.AttributeToTimestampToken(timestampTokenAttribute).GetCertificates().EnumerateMatches(null))
            {
                AddCertificateIfNew(certificate);
            }
            // Do not add CRLs
        }
    }

    protected void AddUnsignedTimestampCertificates(SignerInformation signerInfo)
    {
        if (signerInfo.UnsignedAttributes != null)
        {
            // Five attribute types are read in turn; an absent one comes back null and is skipped
            // by ExtractTimestampCertificatesAndCrls.
            Org.BouncyCastle.Asn1.Cms.Attribute timestampTokenAttribute = signerInfo.UnsignedAttributes[PkcsObjectIdentifiers.IdAASignatureTimeStampToken];
            ExtractTimestampCertificatesAndCrls(timestampTokenAttribute);
            timestampTokenAttribute = signerInfo.UnsignedAttributes[PkcsObjectIdentifiers.IdAAEtsCertCrlTimestamp];
            ExtractTimestampCertificatesAndCrls(timestampTokenAttribute);
            timestampTokenAttribute = signerInfo.UnsignedAttributes[PkcsObjectIdentifiers.IdAAEtsEscTimeStamp];
            ExtractTimestampCertificatesAndCrls(timestampTokenAttribute);
            timestampTokenAttribute = signerInfo.UnsignedAttributes[ArchiveTimestampBuilder.SignatureTimestampOid];
            ExtractTimestampCertificatesAndCrls(timestampTokenAttribute);
            timestampTokenAttribute = signerInfo.UnsignedAttributes[ArchiveTimestampBuilder.ArchiveTimestampOid];
            ExtractTimestampCertificatesAndCrls(timestampTokenAttribute);
        }
    }


    private void ExtractCounterSignatures(SignerInformation signerInformation)
    {
        // Each counter signature is treated as a full signer, so its own timestamps and nested
        // counter signatures are also collected.
        foreach (SignerInformation counterSignature in signerInformation.GetCounterSignatures().GetSigners())
        {
            ExtractSingleSignerInfo(counterSignature);
        }
    }
}
