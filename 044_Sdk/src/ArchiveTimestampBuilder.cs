using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Cms;
using Org.BouncyCastle.Asn1.Pkcs;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Cms;
using Org.BouncyCastle.X509;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using quateza.Sdk.Signing.Pkcs7;
using quateza.Sdk.Signing.Common.Timestamping;
using quateza.Sdk.Common.Exceptions;
using quateza.Sdk.Crypto.Utilities.Digests;
using Attribute = Org.BouncyCastle.Asn1.Cms.Attribute;
using AttributeTable = Org.BouncyCastle.Asn1.Cms.AttributeTable;
using SignerInfo = Org.BouncyCastle.Asn1.Cms.SignerInfo;



// ReSharper disable InconsistentNaming
/// <summary>
/// A class providing methods for adding an Archive Timestamp to 
/// a CMS <code>SignedData</code> object.
/// </summary>
internal class ArchiveTimestampBuilder
{
    protected readonly CmsSignedData SignedData;

    /// <summary>
    /// Certificate and revocation values are left out of the attribute hashes because certificates
    /// and revocation data are hashed separately.
    /// </summary>
    private readonly List<DerObjectIdentifier> ExcludedAttributeTypes = new List<DerObjectIdentifier>
    {
        PkcsObjectIdentifiers.IdAAEtsCertValues,
        PkcsObjectIdentifiers.IdAAEtsRevocationValues
    };

    /// <summary>
    /// Keeps the OID fields below from being read before they are used: without a static
    /// constructor Mono's JIT runs the field initializers when it compiles any method that names
    /// them (.NET Framework waits for the first read).
    /// </summary>
    static ArchiveTimestampBuilder()
    {
    }

    public ArchiveTimestampBuilder(CmsSignedData signedData)
    {
        this.SignedData = signedData;
    }

    protected static readonly DerObjectIdentifier ArchiveTimestampSequenceOid =
        new DerObjectIdentifier(ResourceStringDecoder.GetString(126539946));

    internal static readonly DerObjectIdentifier SignatureTimestampOid =
        new DerObjectIdentifier(ResourceStringDecoder.GetString(126539908));

    internal static readonly DerObjectIdentifier ArchiveTimestampOid =
        new DerObjectIdentifier(ResourceStringDecoder.GetString(126540133));

    /// <summary>
    /// Add an Archive Timestamp
    /// </summary>
    /// <param name="s"> The <code>SignerInformation</code> (RFC 3852, p.20) to add the Archive Timestamp too. </param>
    /// <param name="config"> A <code>SignatureTimestampConfiguration</code> used to configure the timestamp requester </param>
    /// <returns> The original CMS <code>SignedData</code> element now containing the 
    /// new Archive Timestamp</returns>
    public byte[] AddArchiveTimestamp(SignerInformation s, SignatureTimestampConfiguration config)
    {
        var signerInformations = new List<SignerInformation>();
        SignerInformation dummy = null;
        // Collects every other signer unchanged so that only s is replaced; signers are compared
        // by reference, so s must come from this same SignedData.
        foreach (SignerInformation signerInformation in SignedData.GetSignerInfos().GetSigners())
        {
            dummy = signerInformation;
            if (dummy == s)
            {
                continue;
            }

            signerInformations.Add(dummy);
        }

        AttributeTable attributeTable = AddArchiveTimestampAttribute(s, config);
        // The replaced signer must be encoded with the new attribute table; the original s keeps
        // its old unsigned attributes.
        SignerInformation newS = SignerInformation.ReplaceUnsignedAttributes(s, attributeTable);
        // The updated signer is appended last, so signer order in the output can differ from the
        // input.
        signerInformations.Add(newS);

        // Always true here because newS was just added, so the re-encoded data with replaced
        // signers is what gets returned.
        if (signerInformations.Any())
        {
            return IPkcs7Signer.EncodeSignedCms(CmsSignedData.ReplaceSigners(SignedData, new SignerInformationStore(signerInformations)));
        }

        return IPkcs7Signer.EncodeSignedCms(SignedData);
    }

    /// <summary>
    /// Add an Archive Timestamp attribute to a <code>Signer</code>'s
    /// CMS <code>UnsignedAttributes</code>
    /// </summary>
    /// <param name="s"> The <code>SignerInformation</code> to add the Archive Timestamp too </param>
    /// <param name="config"> A <code>SignatureTimestampConfiguration</code> used to configure the timestamp requester </param>
    /// <returns> <code>AttributeTable</code> replacing the existing unsigned attributes in the <code>SignerInformation</code> </returns>
    private AttributeTable AddArchiveTimestampAttribute(SignerInformation s, SignatureTimestampConfiguration config)
    {
        AttributeTable unsignedAttributes = s.UnsignedAttributes;
        // A signer without unsigned attributes gets an empty table so the timestamp can still be
        // added.
        if (unsignedAttributes == null) {
            unsignedAttributes = new AttributeTable(new Asn1EncodableVector());
        }
        byte[] encoded = IPkcs7Signer.GetSignedContentBytes(SignedData);
        // This digest covers the encoding returned for the whole SignedData and becomes the second
        // part of the timestamp input.
        byte[] digest = ComputeDigest(config.HashAlgorithm, encoded);
        Attribute sequenceAttribute = CreateESSCertificateV2Attribute(s, config.HashAlgorithm);
        // The hash-sequence attribute is computed before the timestamp is requested, because its
        // value is part of the input that gets timestamped.
        byte[] timestampInput = BuildTimestampInput(s, sequenceAttribute, digest);
        Asn1Object timestamp = AddTimestampToDer(timestampInput, config, sequenceAttribute);
        // Adding to an existing table keeps earlier timestamps; each call appends another archive
        // timestamp attribute.
        return unsignedAttributes.Add(ArchiveTimestampOid, timestamp);
    }

    protected byte[] ComputeDigest(Digest.DigestAlgorithms DigestAlg, byte[] encoded)
    {
        Digest digest = new Digest(DigestAlg);
        return digest.ComputeHash(encoded);
    }

    /// <summary>
    /// Creates the attribute holding the hashes of certificates, revocation data and unsigned attributes
    /// </summary>
    /// <param name="s">SignerInformation</param>
    /// <returns>The hash sequence attribute</returns>
    private Attribute CreateESSCertificateV2Attribute(SignerInformation s, Digest.DigestAlgorithms digestAlgorithm)
    {
        var algorithmIdentifier = CreateAlgorithmIdentifier(digestAlgorithm);
        var certificateHashes = ComputeCertificateHashes(s, digestAlgorithm);
        var revocationHashes = ComputeRevocationHashes(digestAlgorithm);
        var attributeHashes = ComputeUnsignedAttributeHashes(s, digestAlgorithm);

        return BuildArchiveTimestampAttribute(algorithmIdentifier, certificateHashes, revocationHashes, attributeHashes);
    }

    private AlgorithmIdentifier CreateAlgorithmIdentifier(Digest.DigestAlgorithms digestAlgorithm)
    {
        // The digest OID is given explicit NULL parameters.
        return new AlgorithmIdentifier( new DerObjectIdentifier(Digest.MapDigestAlgorithmToOid(digestAlgorithm)), DerNull.Instance);
    }

    /// <summary>
    /// Computes the hashes of the certificates belonging to the signer
    /// </summary>
    /// <param name="s">SignerInformation</param>
    /// <returns>Sequence of certificate hashes</returns>
    protected Asn1Sequence ComputeCertificateHashes(SignerInformation s, Digest.DigestAlgorithms digestAlgorithm)
    {
        X509Certificate cert = null;
        Asn1EncodableVector vec = new Asn1EncodableVector();

        // Hashes come in the order the collector returns certificates; a verifier must use the
        // same order.
        foreach (X509Certificate certificate in new TimestampCertificateCollector(SignedData).CollectCertificates(s))
        {
            cert = certificate;
            var hash = new DerOctetString(ComputeDigest(digestAlgorithm, cert.GetEncoded()));
            vec.Add(hash);
        }

        return new DerSequence(vec);
    }

    /// <summary>
    /// Computes the hashes of the revocation information of the signed data
    /// </summary>
    /// <returns>Sequence of revocation hashes</returns>
    protected Asn1Sequence ComputeRevocationHashes(Digest.DigestAlgorithms algorithm)
    {
        var vec = new Asn1EncodableVector();

        Asn1Set revocationInfo = Org.BouncyCastle.Asn1.Cms.SignedData.GetInstance(SignedData.ContentInfo.Content).CRLs;
        // Signed data without revocation information yields an empty sequence, not an omitted one.
        if (revocationInfo != null)
        {
            foreach (Asn1Encodable revocation in revocationInfo)
            {
                var hash = new DerOctetString(ComputeDigest(algorithm, revocation.GetEncoded()));
                vec.Add(hash);
            }
        }

        return new DerSequence(vec);
    }

    /// <summary>
    /// Computes the hashes of the signer's unsigned attributes, except certificate and revocation values
    /// </summary>
    /// <param name="s">SignerInformation</param>
    /// <returns>Sequence of attribute hashes</returns>
    protected Asn1Sequence ComputeUnsignedAttributeHashes(SignerInformation s, Digest.DigestAlgorithms digestAlgorithm)
    {
        var vec = new Asn1EncodableVector();
        AttributeTable unsignedAttributes = s.UnsignedAttributes;
        // A signer with no unsigned attributes yields an empty sequence.
        if (unsignedAttributes != null)
        {
            Asn1EncodableVector attributes = unsignedAttributes.ToAsn1EncodableVector();
            for (int i = 0; i < attributes.Count; i++)
            {
                Attribute attribute = (Attribute)attributes[i];
                // An attribute with several values contributes one hash per value, in set order.
                if (!ExcludedAttributeTypes.Contains(attribute.AttrType))
                {
                    foreach (DerOctetString hash in ComputeAttributeHashes(attribute, digestAlgorithm))
                    {
                        vec.Add(hash);
                    }
                }
            }
        }

        return new DerSequence(vec);
    }

    private List<DerOctetString> ComputeAttributeHashes(Attribute attribute, Digest.DigestAlgorithms digestAlgorithm)
    {
        List<byte[]> encodedValues = EncodeAttributeValues(attribute.AttrType, attribute.AttrValues);
        var hashes = new List<DerOctetString>();
        if (encodedValues.Any())
        {
            foreach (byte[] encodedValue in encodedValues)
            {
                byte[] hash = ComputeDigest(digestAlgorithm, encodedValue);
                hashes.Add(new DerOctetString(hash));
            }
        }

        return hashes;
    }

    private static List<byte[]> EncodeAttributeValues(DerObjectIdentifier attributeType, Asn1Set attributeValues)
    {
        var list = new List<byte[]>();
        byte[] encodedType = attributeType.GetDerEncoded();
        foreach (Asn1Encodable value in attributeValues)
        {
            // Each hashed value is the DER-encoded attribute type followed by one DER-encoded
            // value. For a type with two values, two separate hashes are produced, both starting
            // with the same type bytes.
            list.Add(encodedType.Concat(value.GetDerEncoded()).ToArray());
        }

        return list;
    }

    /// <summary>
    /// Creates the actual hash sequence attribute
    /// </summary>
    /// <param name="essCertids">The certificate hashes as ASN1</param>
    protected Attribute BuildArchiveTimestampAttribute(AlgorithmIdentifier algorithmIdentifier, Asn1Sequence essCertids, Asn1Sequence algorithms, Asn1Sequence issuerInfo)
    {
        // The sequence is algorithm, certificate hashes, revocation hashes, attribute hashes.
        // Parameter names do not match what callers pass; position is what counts.
        var ass = new Asn1EncodableVector();
        if (algorithmIdentifier != null)
        {
            ass.Add(algorithmIdentifier);
        }
        else
        {
            // Used only when no algorithm identifier is given; in this class the caller always
            // passes one.
            var defaultAlgorithm = new AlgorithmIdentifier(new DerObjectIdentifier(Digest.MapNameToOid(ResourceStringDecoder.GetString(126540158))));
            ass.Add(defaultAlgorithm);
        }

        // A null sequence is skipped entirely, which shifts later elements; callers here always
        // pass non-null, possibly empty, sequences.
        if (essCertids != null)
        {
            ass.Add(essCertids);
        }

        if (algorithms != null)
        {
            ass.Add(algorithms);
        }

        if (issuerInfo != null)
        {
            ass.Add(issuerInfo);
        }

        return new Attribute(ArchiveTimestampSequenceOid,
                                        new DerSet(new DerSequence(ass) ));
    }

    protected byte[] BuildTimestampInput(SignerInformation s, Attribute attribute, byte[] digest)
    {
        byte[] contentType = GetEncodedContentType();
        byte[] signerInfo = GetEncodedSignerInfo(s);
        // Only the first value of the attribute set is encoded, since the attribute is built with
        // exactly one value.
        byte[] attributeValue = attribute.AttrValues[0].GetDerEncoded();
        // Concatenation order is content type, content digest, signer info fields, then the
        // hash-sequence attribute value. A verifier must rebuild these bytes in exactly this order
        // to check the archive timestamp.
        return contentType.Concat(digest).Concat(signerInfo).Concat(attributeValue).ToArray();
    }

    private byte[] GetEncodedContentType()
    {
        return SignedData.SignedContentType.GetDerEncoded();
    }

    private byte[] GetEncodedSignerInfo(SignerInformation s)
    {
        SignerInfo signerInfo = s.ToSignerInfo();
        DerInteger version = signerInfo.Version;
        SignerIdentifier signerId = signerInfo.SignerID;
        AlgorithmIdentifier digestAlgorithm = signerInfo.DigestAlgorithm;
        // The signed attributes are re-tagged implicitly as [0], matching their place inside a
        // SignerInfo encoding.
        DerTaggedObject signedAttributes = GetTaggedSignedAttributes(s);
        AlgorithmIdentifier encryptionAlgorithm = signerInfo.DigestEncryptionAlgorithm;
        Asn1OctetString encryptedDigest = signerInfo.EncryptedDigest;

        byte[] encodedVersion = version.GetDerEncoded();
        byte[] encodedSignerId = signerId.GetDerEncoded();
        byte[] encodedDigestAlgorithm = digestAlgorithm.GetDerEncoded();
        // Left out when the signer has no signed attributes (GetTaggedSignedAttributes returns null).
        byte[] encodedSignedAttributes = signedAttributes != null ? signedAttributes.GetDerEncoded() : new byte[0];
        byte[] encodedEncryptionAlgorithm = encryptionAlgorithm.GetDerEncoded();
        byte[] encodedEncryptedDigest = encryptedDigest.GetDerEncoded();

        return encodedVersion
            .Concat(encodedSignerId)
            .Concat(encodedDigestAlgorithm)
            .Concat(encodedSignedAttributes)
            .Concat(encodedEncryptionAlgorithm)
            .Concat(encodedEncryptedDigest)
            .ToArray();
    }

    private static DerTaggedObject GetTaggedSignedAttributes(SignerInformation s)
    {
        try
        {
            byte[] encoded = s.GetEncodedSignedAttributes();
            // Returns null when the signer carries no signed attributes.
            if (encoded == null)
            {
                return null;
            }

            Asn1Object signedAttributes = Asn1Object.FromByteArray(encoded);
            return new DerTaggedObject(false, 0, signedAttributes);
        }
        catch (IOException e)
        {
            throw new Exception(ResourceStringDecoder.GetString(126540099), e);
        }
    }

    /// <summary>
    /// Requests a timestamp over the passed data
    /// </summary>
    /// <param name="encoded"> the data to timestamp </param>
    /// <param name="config"> the configuration of the timestamp requester </param>
    /// <param name="attribute"> the attribute to add to the timestamp's signer, if any </param>
    /// <returns> the timestamp token as ASN1 object </returns>
    private Asn1Object AddTimestampToDer(byte[] encoded, SignatureTimestampConfiguration config, Attribute attribute)
    {
        try
        {
            // The timestamp authority receives only a hash of the input, computed with the same
            // algorithm as the other hashes.
            var messageDigest = ComputeDigest(config.HashAlgorithm, encoded);
            TimestampRequester requester = config.TimestampRequester;
            Digest.DigestAlgorithms hashAlgorithm = config.HashAlgorithm;
            var tsp = (ExternalTimestampResponse)requester.GetTimeStamp(messageDigest, Digest.MapNameToOid(hashAlgorithm.ToString()), config.SkipTimestampTokenCertificateVerification, config.SkipNonce);

            var cmsSignedData = new CmsSignedData(TimestampRequester.GetTimestampRespInstance(tsp).TimeStampToken.GetDerEncoded());

            if (attribute != null)
            {
                // Only the first signer of the timestamp token receives the hash-sequence
                // attribute; the loop always exits after one pass.
                foreach (SignerInformation signer in cmsSignedData.GetSignerInfos().GetSigners())
                {
                    AttributeTable unsignedAttributes = signer.UnsignedAttributes ?? new AttributeTable(new Asn1EncodableVector());
                    unsignedAttributes = unsignedAttributes.Add(attribute.AttrType, attribute.AttrValues[0]);
                    // Cannot be zero right after an Add, so the table always stays non-null here.
                    if (unsignedAttributes.Count == 0)
                    {
                        unsignedAttributes = null;
                    }

                    SignerInformation newSigner = SignerInformation.ReplaceUnsignedAttributes(signer, unsignedAttributes);
                    var store = new SignerInformationStore(new List<SignerInformation> { newSigner });
                    // Adding an unsigned attribute to the token's signer does not change its
                    // signature, so the token stays valid.
                    cmsSignedData = CmsSignedData.ReplaceSigners(cmsSignedData, store);
                    break;
                }
            }

            return Asn1Object.FromByteArray(cmsSignedData.GetEncoded());
        }
        catch (TimeStampGenerationException)
        {
            // Timestamp generation failures pass through unwrapped so callers can tell them apart;
            // every other failure is wrapped.
            throw;
        }
        catch (Exception e)
        {
            throw new Exception(ResourceStringDecoder.GetString(126540086), e);
        }
    }
}
