using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using quateza.Sdk.CryptoUtilities.Digests;
using quateza.Sdk.Signing.Common.Timestamping;
using quateza.Sdk.Signing.Pkcs7;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Cms;
using Org.BouncyCastle.Asn1.Pkcs;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Cms;
using Attribute = Org.BouncyCastle.Asn1.Cms.Attribute;

internal class SignatureTimestamper
{
    protected readonly CmsSignedData signedData;
    private readonly List<DerObjectIdentifier> excludedAttributeIds = new List<DerObjectIdentifier> { PkcsObjectIdentifiers.IdAAEtsCertValues, PkcsObjectIdentifiers.IdAAEtsRevocationValues };

    public SignatureTimestamper(CmsSignedData signedData)
    {
        this.signedData = signedData;
    }
    protected static readonly DerObjectIdentifier certificateRefsAttributeType = new DerObjectIdentifier(StringResourceCache.GetCachedString(-1440447700));
    internal static readonly DerObjectIdentifier revocationRefsAttributeType = new DerObjectIdentifier(StringResourceCache.GetCachedString(-1440251335));
    internal static readonly DerObjectIdentifier timestampTokenAttributeType = new DerObjectIdentifier(StringResourceCache.GetCachedString(-1440447690));

    /// <summary>
    /// Adds a new signature time-stamp unsigned attribute to given signer info
    /// </summary>
    /// <param name="signer">A signer info we wish to add the signature time-stamp to</param>
    /// <param name="config">Signature time-stamp client configuration</param>
    /// <returns>Encoded CmsSignedData with signature time-stamp attribute</returns>
    public byte[] AddSignatureTimestamp(SignerInformation signer, SignatureTimestampConfiguration config)
    {
        List<SignerInformation> updatedSigners = new List<SignerInformation>();
        // Add all signers except the currently processed one (signer)
        foreach (SignerInformation si in signedData.GetSignerInfos().GetSigners())
        {
            SignerInformation currentSigner = si;
            // Reference equality: the signer must be the same instance enumerated from this
            // signedData, or it is kept and a second, updated copy is appended.
            if (currentSigner == signer) continue;
            updatedSigners.Add(currentSigner);
        }

        AttributeTable signerUnsignedAttributes = Handle(signer, config);
        // Create new signer with added signature timestamp to unsigned attributes
        SignerInformation updatedSigner = SignerInformation.ReplaceUnsignedAttributes(signer, signerUnsignedAttributes);
        // The updated signer is appended last, so the signer order in the output can differ from
        // the input.
        updatedSigners.Add(updatedSigner);
        // updatedSigners always holds at least the replaced signer here, so the re-encode of the
        // unchanged signedData is never reached.
        return updatedSigners.Count > 0 ? IPkcs7Signer.EncodeSignedCms(CmsSignedData.ReplaceSigners(signedData, new SignerInformationStore(updatedSigners))) : IPkcs7Signer.EncodeSignedCms(signedData);
    }

    private AttributeTable Handle(SignerInformation signer, SignatureTimestampConfiguration config)
    {
        AttributeTable unsignedAttributes = signer.UnsignedAttributes;
        if (unsignedAttributes == null)
        {
            unsignedAttributes = new AttributeTable(new Asn1EncodableVector());
        }
        byte[] signature = IPkcs7Signer.GetSignedContentBytes(signedData);
        // The imprint is hashed here, and the concatenated input is hashed again in CreateTstAsn1
        // before the request is sent.
        byte[] timestampImprint = ComputeDigest(config.HashAlgorithm, signature);
        Attribute algAttribute = CreateAlgorithmProtectionAttribute(signer, config.HashAlgorithm);
        byte[] timeStampToken = BuildTimestampInput(signer, algAttribute, timestampImprint);

        Asn1Object obj = CreateTstAsn1(timeStampToken, config, algAttribute);
        // Add keeps existing unsigned attributes, so calling this again adds a further time-stamp
        // alongside the earlier one.
        AttributeTable signerUnsignedAttributes = unsignedAttributes.Add(timestampTokenAttributeType, obj);
        return signerUnsignedAttributes;
    }

    /// <summary>
    /// Computes a digest of the given data.
    /// </summary>
    /// <param name="algorithm">Hash algorithm to use for function hashing</param>
    /// <param name="source">Source data to compute the digest for</param>
    /// <returns>Hashed data</returns>
    protected byte[] ComputeDigest(Digest.DigestAlgorithms algorithm, byte[] source)
    {
        return new Digest(algorithm).ComputeHash(source);
    }

    private Attribute CreateAlgorithmProtectionAttribute(SignerInformation signer, Digest.DigestAlgorithms algorithm)
    {
        AlgorithmIdentifier sigAlgId = CreateAlgorithmIdentifierAttribute(algorithm);
        Asn1Sequence certs = BuildCertificateHashes(signer, algorithm);
        Asn1Sequence crls = BuildCrlHashes(algorithm);
        Asn1Sequence otherTst = BuildAttributeHashes(signer, algorithm);
        return CreateArchiveAttribute(sigAlgId, certs, crls, otherTst);
    }

    private AlgorithmIdentifier CreateAlgorithmIdentifierAttribute(Digest.DigestAlgorithms algorithm)
    {
        return new AlgorithmIdentifier(new DerObjectIdentifier(Digest.MapDigestAlgorithmToOid(algorithm)), DerNull.Instance);
    }

    /// <summary>
    /// Builds the hashes of the certificate chain of a given signer info
    /// </summary>
    /// <param name="signer">A signer info object</param>
    /// <param name="algorithm">Hash algorithm to use</param>
    /// <returns>Sequence of hashes of the certificates of the signer's chain</returns>
    protected Asn1Sequence BuildCertificateHashes(SignerInformation signer, Digest.DigestAlgorithms algorithm)
    {
        Asn1EncodableVector asn1EncodableVector = new Asn1EncodableVector();

        // One hash per certificate in the complete chain, in the order the provider returns them.
        foreach (Org.BouncyCastle.X509.X509Certificate cert in new SignerCertificateProvider(signedData).GetCompleteCertificateChain(signer))
        {
            DerOctetString derOctetString = new DerOctetString(ComputeDigest(algorithm, cert.GetEncoded()));
            asn1EncodableVector.Add(derOctetString);
        }

        return new DerSequence(asn1EncodableVector);
    }

    /// <summary>
    /// Builds the hashes of the CRLs of the signed data
    /// </summary>
    /// <param name="algorithm">Hash algorithm to use</param>
    /// <returns>Sequence of hashes of the CRLs</returns>
    protected Asn1Sequence BuildCrlHashes(Digest.DigestAlgorithms algorithm)
    {
        Asn1EncodableVector crlEv = new Asn1EncodableVector();
        Asn1Set crls = signedData.GetCrls();
        // Signed data without CRLs still yields an empty sequence, so the archive attribute always
        // has this element.
        if (crls != null)
        {
            foreach (Asn1Encodable crl in crls)
            {
                DerOctetString derOctetString = new DerOctetString(ComputeDigest(algorithm, crl.GetDerEncoded()));
                crlEv.Add(derOctetString);
            }
        }
        return new DerSequence(crlEv);
    }

    protected Asn1Sequence BuildAttributeHashes(SignerInformation signer, Digest.DigestAlgorithms algorithm)
    {
        Asn1EncodableVector entries = new Asn1EncodableVector();

        AttributeTable atrib = signer.UnsignedAttributes;
        if (atrib != null)
        {
            Asn1EncodableVector v = atrib.ToAsn1EncodableVector();
            foreach (Object o in v)
            {
                Attribute a = (Attribute)o;
                // Certificate and revocation value attributes are left out of the hashed set.
                if (excludedAttributeIds.Contains(a.AttrType)) continue;
                foreach (DerOctetString derOctetString in ProcessAttribute(a, algorithm))
                {
                    entries.Add(derOctetString);
                }
            }
        }
        return new DerSequence(entries);
    }

    private List<DerOctetString> ProcessAttribute(Attribute a, Digest.DigestAlgorithms algorithm)
    {
        List<byte[]> ret = GetDEREncodedValueOfAttribute(a.AttrType, a.AttrValues);
        List<DerOctetString> list = new List<DerOctetString>();
        // An attribute with an empty value SET contributes no hashes.
        if (ret.Count > 0)
        {
            foreach (byte[] val in ret)
            {
                byte[] hashedBytes = ComputeDigest(algorithm, val);
                list.Add(new DerOctetString(hashedBytes));
            }
        }
        return list;
    }

    /// <summary>
    /// Get concatenations of the DER encoded identifier and each DER encoded value
    /// </summary>
    /// <param name="objectIdentifier">Attribute type</param>
    /// <param name="values">Primary SET values</param>
    /// <returns>One byte array per value</returns>
    protected static List<byte[]> GetDEREncodedValueOfAttribute(DerObjectIdentifier objectIdentifier, Asn1Set values)
    {
        List<byte[]> ret = new List<byte[]>();
        byte[] derEncodedId = objectIdentifier.GetDerEncoded();

        foreach (Asn1Encodable value in values)
        {
            // Each entry is the attribute type's DER bytes followed by one value's DER bytes; an
            // attribute with three values yields three entries.
            ret.Add(derEncodedId.Concat(value.GetDerEncoded()).ToArray());
        }

        return ret;
    }

    /// <summary>
    /// Creates algorithm protection attribute
    /// </summary>
    /// <param name="sigAlgId">The signature algorithm identifier, or <see langword="null"/> for the default one</param>
    /// <param name="certificates">The certificate hashes, or <see langword="null"/> to omit them</param>
    /// <param name="crls">The CRL hashes, or <see langword="null"/> to omit them</param>
    /// <param name="otherTst">The other attribute hashes, or <see langword="null"/> to omit them</param>
    /// <returns>Created attribute</returns>
    protected Attribute CreateArchiveAttribute(AlgorithmIdentifier sigAlgId, Asn1Sequence certificates, Asn1Sequence crls, Asn1Sequence otherTst)
    {
        Asn1EncodableVector atribEv = new Asn1EncodableVector();
        if (sigAlgId != null)
        {
            atribEv.Add(sigAlgId);
        }
        else
        {
            // Fallback when no algorithm identifier is given; unlike the one built in
            // CreateAlgorithmIdentifierAttribute it carries no NULL parameters.
            AlgorithmIdentifier DEFAULT_SIG_ALG_ID = new AlgorithmIdentifier(new DerObjectIdentifier(Digest.MapNameToOid(StringResourceCache.GetCachedString(-1440263938))));
            atribEv.Add(DEFAULT_SIG_ALG_ID);
        }

        // Omitting an element shifts the later ones, so readers must not rely on fixed positions
        // when any argument is null.
        if (certificates != null)
        {
            atribEv.Add(certificates);
        }
        if (crls != null)
        {
            atribEv.Add(crls);
        }
        if (otherTst != null)
        {
            atribEv.Add(otherTst);
        }
        DerSequence derSequence = new DerSequence(atribEv);

        // Tagged with certificateRefsAttributeType; this same type is what CreateTstAsn1 adds to
        // the time-stamp token's signer.
        return new Attribute(certificateRefsAttributeType, new DerSet(derSequence));
    }

    protected byte[] BuildTimestampInput(SignerInformation signer, Attribute algorithmProtectionAttribute,
        byte[] timestampImprint)
    {
        byte[] contentType = CalculateSignedContentType();
        byte[] signerSID = CalculateSignerSid(signer);
        // Only the first value of the attribute's SET is encoded; CreateArchiveAttribute always
        // puts exactly one sequence there.
        byte[] signatureValue = algorithmProtectionAttribute.AttrValues[0].GetDerEncoded(); // algorithmProtectionValue

        // Order is content type, imprint, signer fields, protection value; changing it changes the
        // bytes that get hashed and time-stamped.
        byte[] toBeHashed = contentType.Concat(timestampImprint).Concat(signerSID).Concat(signatureValue).ToArray();
        return toBeHashed;
    }

    private byte[] CalculateSignedContentType()
    {
        byte[] contentType = signedData.SignedContentType.GetDerEncoded();
        return contentType;
    }

    private byte[] CalculateSignerSid(SignerInformation signer)
    {
        SignerInfo signerInfo = signer.ToSignerInfo();
        DerInteger version = signerInfo.Version;
        SignerIdentifier id = signerInfo.SignerID;
        AlgorithmIdentifier digAlgor = signerInfo.DigestAlgorithm;
        // Null when the signer has no signed attributes; the field is then left out of the
        // concatenation.
        DerTaggedObject attr = GetSignedAttr(signer);
        AlgorithmIdentifier digestEncryptionAlgorithm = signerInfo.DigestEncryptionAlgorithm;
        Asn1OctetString encryptedDigest = signerInfo.EncryptedDigest;

        byte[] versionBytes = version.GetDerEncoded();
        byte[] idBytes = id.GetDerEncoded();
        byte[] digAlgorBytes = digAlgor.GetDerEncoded();
        byte[] attrBytes = attr != null ? attr.GetDerEncoded() : new byte[0];
        byte[] digestEncryptionAlgorithmBytes = digestEncryptionAlgorithm.GetDerEncoded();
        byte[] encryptedDigestBytes = encryptedDigest.GetDerEncoded();

        // Concatenation of separately DER-encoded fields, not a DER SEQUENCE of them; the field
        // order fixes the bytes.
        byte[] signerSID = versionBytes.Concat(idBytes).Concat(digAlgorBytes).Concat(attrBytes).Concat(digestEncryptionAlgorithmBytes).Concat(encryptedDigestBytes).ToArray();
        return signerSID;
    }

    private static DerTaggedObject GetSignedAttr(SignerInformation signer)
    {
        try
        {
            byte[] encSignedAttributes = signer.GetEncodedSignedAttributes();
            if (encSignedAttributes != null)
            {
                Asn1Object signedAttrDo = Asn1Object.FromByteArray(encSignedAttributes);
                // Implicit tag [0] replaces the SET tag, matching how signed attributes appear
                // inside a SignerInfo.
                return new DerTaggedObject(false, 0, signedAttrDo);
            }
        }
        catch (IOException ex)
        {
            throw new Exception(StringResourceCache.GetCachedString(-1440447719), ex);
        }

        return null;
    }

    /// <summary>
    /// Creates a signature timestamp attribute
    /// </summary>
    /// <param name="encodedSignature">Data to be time-stamped</param>
    /// <param name="config">Signature time-stamp client configuration</param>
    /// <param name="algorithmProtectionAttribute">Attribute added to the unsigned attributes of the time-stamp signer</param>
    /// <returns>Created attribute</returns>
    /// <exception cref="TimeStampGenerationException">if timestamp throws an exception</exception>
    /// <exception cref="Exception">if reading the timestamp throws an exception</exception>
    protected Asn1Object CreateTstAsn1(byte[] encodedSignature, SignatureTimestampConfiguration config, Attribute algorithmProtectionAttribute)
    {
        try
        {
            byte[] signatureTimestampImprint = ComputeDigest(config.HashAlgorithm, encodedSignature);
            CmsSignedData nestedSignedData = new CmsSignedData(TimestampRequester.GetTimestampRespInstance((ExternalTimestampResponse)config.TimestampRequester.GetTimeStamp(signatureTimestampImprint, Digest.MapNameToOid(config.HashAlgorithm.ToString()))).TimeStampToken.GetDerEncoded());
            if (algorithmProtectionAttribute != null)
            {
                foreach (SignerInformation nestedInfo in nestedSignedData.GetSignerInfos().GetSigners())
                {
                    // The time-stamp token may carry no unsigned attributes; an empty table lets
                    // Add work the same way in both cases.
                    AttributeTable nestedUnsigned = nestedInfo.UnsignedAttributes ?? new AttributeTable(new Asn1EncodableVector());
                    DerObjectIdentifier nestedUnsignedType = algorithmProtectionAttribute.AttrType;
                    Asn1Encodable nestedUnsignedValue = algorithmProtectionAttribute.AttrValues[0];

                    nestedUnsigned = nestedUnsigned.Add(nestedUnsignedType, nestedUnsignedValue);

                    if (nestedUnsigned.Count == 0) nestedUnsigned = null;

                    SignerInformation updatedNestedInfo = SignerInformation.ReplaceUnsignedAttributes(nestedInfo, nestedUnsigned);

                    SignerInformationStore updatedNestedInfoStore = new SignerInformationStore(new List<SignerInformation>() { updatedNestedInfo });
                    nestedSignedData = CmsSignedData.ReplaceSigners(nestedSignedData, updatedNestedInfoStore);
                    // Only the first signer of the time-stamp token is updated; ReplaceSigners
                    // with a one-element store drops any further signers it had.
                    break;
                }
            }

            // Re-parsed into an Asn1Object so the whole token can be stored as the attribute
            // value.
            return Asn1Object.FromByteArray(nestedSignedData.GetEncoded());
        }
        catch (TimeStampGenerationException)
        {
            // Rethrown as is so callers can tell a time-stamp generation failure apart from the
            // wrapped parse errors below.
            throw;
        }
        catch (Exception ex)
        {
            throw new Exception(StringResourceCache.GetCachedString(-1440447626), ex);
        }
    }

}
