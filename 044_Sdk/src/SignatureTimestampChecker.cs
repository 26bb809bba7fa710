/*
 * Checks an archive timestamp stored as an unsigned attribute of a signer. IsTimestampValid reads
 * the token and takes the digest algorithm from its message imprint OID. GetTimeStampMessage then
 * hands BuildTimestampInput a digest of the signed content together with an attribute rebuilt from
 * the token. That rebuild reads a three- or four-element sequence from the token's own unsigned
 * attribute and checks three recorded hash lists against hashes the base class recomputes. A list
 * is kept only if every recorded item is among the recomputed ones. A missing attribute, sequence
 * or algorithm returns false early.
 */
using System.Linq;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Cms;
using Org.BouncyCastle.Tsp;
using quateza.Sdk;
using quateza.Sdk.Crypto.Utilities.Digests;
using quateza.Sdk.Signing.Common.Timestamping;
using quateza.Sdk.Signing.Common.Verification.Timestamp;
using quateza.Sdk.Signing.Pkcs7;
using Attribute = Org.BouncyCastle.Asn1.Cms.Attribute;
using DigestAlgorithms = quateza.Sdk.Crypto.Utilities.Digests.Digest.DigestAlgorithms;

internal sealed class SignatureTimestampChecker : ArchiveTimestampBuilder
{
    public SignatureTimestampChecker(CmsSignedData signedData) : base(signedData)
    {
    }

    public bool IsTimestampValid(SignerInformation s)
    {
        // Only the attribute under ArchiveTimestampOid is considered; a signer without it counts
        // as invalid.
        Attribute timestampAttribute = s.UnsignedAttributes[ArchiveTimestampOid];
        if (timestampAttribute == null) return false;

        TimeStampValidator timestampValidator = new TimeStampValidator();

        TimeStampToken timestampToken = TimeStampValidator.AttributeToTimestampToken(timestampAttribute);

        // The token's own imprint algorithm is used both for the signed-content digest and for the
        // final digest passed to verification.
        DigestAlgorithms timestampDigestAlgorithm = Digest.MapOidToDigestAlgorithm(timestampToken.TimeStampInfo.MessageImprintAlgOid);
        byte[] timestampMessageImprintHash = this.GetTimeStampMessage(s, timestampToken, timestampDigestAlgorithm);

        if (timestampMessageImprintHash == null) return false;

        // The built input is hashed once more before verification. Only TimestampErrors.None
        // counts as valid.
        bool checkOk = timestampValidator.VerifyTimeStampToken(ComputeDigest(timestampDigestAlgorithm, timestampMessageImprintHash), timestampToken).ErrorCode == TimestampErrors.None;
        return checkOk;
    }

    private byte[] GetTimeStampMessage(SignerInformation s, TimeStampToken timestampToken, DigestAlgorithms timestampDigestAlgorithm)
    {
        Attribute messageImprint = GetMessageImprintFromTimestampAttribute(s, timestampToken);
        // The signed content is digested even when the imprint attribute was not found. Null from
        // either step gives null, which IsTimestampValid turns into false.
        byte[] signedDataDigest = ComputeDigest(timestampDigestAlgorithm, IPkcs7Signer.GetSignedContentBytes(SignedData));

        if (signedDataDigest == null || messageImprint == null)
        {
            return null;
        }

        return BuildTimestampInput(s, messageImprint, signedDataDigest);
    }

    private Attribute GetMessageImprintFromTimestampAttribute(SignerInformation s, TimeStampToken timestampToken)
    {
        // The null-conditional chain gives null when the token lacks the attribute or its value
        // list. An empty value list still throws at index 0, and a first value that is not a
        // sequence throws InvalidCastException.
        Asn1Sequence oId =
        (Asn1Sequence)
        timestampToken
        .UnsignedAttributes[ArchiveTimestampSequenceOid]
        ?.AttrValues?[0]
        .ToAsn1Object();

        if (oId == null)
        {
            return null;
        }

        AlgorithmIdentifier identifyHashAlgorithm = GetIdentifyHashAlgorithm(oId);

        if (identifyHashAlgorithm == null)
        {
            return null;
        }

        // The algorithm named in the sequence, or SHA-256 by default, hashes all three recomputed
        // lists. It can differ from the token's imprint algorithm.
        DigestAlgorithms identifiedHashAlgorithm = Digest.MapOidToDigestAlgorithm(identifyHashAlgorithm.Algorithm.ToString());
        Asn1Sequence resultA = CreateDigestSequenceValue(s, identifiedHashAlgorithm, oId);
        Asn1Sequence resultB = CreateDigestInfoSequenceSignature(identifiedHashAlgorithm, oId);
        Asn1Sequence resultC = CreateDigestInfoSequenceCertificatePolicy(s, identifiedHashAlgorithm, oId);
        // A list that does not match what is recomputed here comes back empty rather than null, so
        // the rebuilt attribute then differs from the recorded one and verification fails.
        // A sequence of three elements left the default algorithm out, and is rebuilt without it.
        if (oId.Count == 3)
        {
            return new Attribute(ArchiveTimestampSequenceOid, new DerSet(new DerSequence(resultA, resultB, resultC)));
        }
        // With four or more elements, the recorded algorithm identifier is passed along with the
        // three lists to the base class's attribute builder.
        return BuildArchiveTimestampAttribute(identifyHashAlgorithm, resultA, resultB, resultC);
    }

    /// <summary>
    /// An algorithm identifier is present only when the sequence has more than three elements; it
    /// may be a full AlgorithmIdentifier or a bare OID with no parameters. With three elements it
    /// is the default, SHA-256.
    /// </summary>
    private static AlgorithmIdentifier GetIdentifyHashAlgorithm(Asn1Sequence oId)
    {
        Asn1Sequence algorithmIdentifier = null;
        DerObjectIdentifier derObjectIdentifier = null;
        // With fewer than three elements this returns null, so the whole check fails for that
        // layout.
        if (oId != null && oId.Count == 3)
        {
            return new AlgorithmIdentifier(new DerObjectIdentifier(Digest.Sha256));
        }
        if (oId != null && oId.Count > 3)
        {
            // Only the first element is examined. Anything other than a sequence or an OID gives
            // null.
            Asn1Encodable first = oId[0];

            algorithmIdentifier = first as Asn1Sequence;
            if (algorithmIdentifier != null)
            {
                return AlgorithmIdentifier.GetInstance(algorithmIdentifier);
            }

            derObjectIdentifier = first as DerObjectIdentifier;
            if (derObjectIdentifier != null)
            {
                return new AlgorithmIdentifier(derObjectIdentifier);
            }
        }
        return null;
    }

    private Asn1Sequence CreateDigestSequenceValue(SignerInformation s, DigestAlgorithms hashAlgorithm, Asn1Sequence oId)
    {
        DerSequence signingTimeValues = new DerSequence();

        Asn1Sequence messageImprintSequence = GetMessageImprintSequence(oId);
        if (messageImprintSequence == null)
        {
            return signingTimeValues;
        }

        // Both sides are wrapped in DerOctetString so that List.Contains compares them by content
        // rather than by reference.
        var derObjects = messageImprintSequence.Select(o => new DerOctetString(o)).ToList();
        var derOctetStrings = ComputeCertificateHashes(s, hashAlgorithm).Select(o => new DerOctetString(o)).ToList();

        // Removing each recorded item that has a recomputed match leaves only the unmatched ones.
        // Recorded {h1, h2} against recomputed {h1, h3} leaves {h2}, so the empty sequence is
        // returned. Extra recomputed values never cause a failure.
        derObjects.RemoveAll(o => derOctetStrings.Contains(o));

        if (derObjects.Any())
        {
            SdkLogging.Log(
                $"{derObjects.Count} messageImprint items are not contained in the timestamp. The items are:" +
                $"{derObjects}",
                exception: null);
            return signingTimeValues;
        }

        // On success the recorded sequence itself is returned, not a re-encoding of the recomputed
        // hashes.
        return messageImprintSequence;
    }

    private Asn1Sequence CreateDigestInfoSequenceSignature(DigestAlgorithms hashAlgorithm, Asn1Sequence oId)
    {
        DerSequence results = new DerSequence();

        Asn1Sequence messageImprintSequence = GetMessageImprintSequenceSignature(oId);
        if (messageImprintSequence == null)
        {
            return results;
        }

        var derObjects = messageImprintSequence.Select(o => new DerOctetString(o)).ToList();
        // Same subtraction as the first list, this time against ComputeRevocationHashes.
        var derOctetStrings = ComputeRevocationHashes(hashAlgorithm).Select(o => new DerOctetString(o)).ToList();

        derObjects.RemoveAll(o => derOctetStrings.Contains(o));

        if (derObjects.Any())
        {
            SdkLogging.Log(
                $"{derObjects.Count} messageImprint items are not contained in the timestamp. The items are:" +
                $"{derObjects}",
                exception: null);
            return results;
        }

        return messageImprintSequence;
    }

    private Asn1Sequence CreateDigestInfoSequenceCertificatePolicy(SignerInformation s, DigestAlgorithms hashAlgorithm, Asn1Sequence oId)
    {
        DerSequence results = new DerSequence();

        Asn1Sequence messageImprintSequence = GetMessageImprintSequenceCertificatePolicy(oId);
        if (messageImprintSequence == null)
        {
            return results;
        }

        var derObjects = messageImprintSequence.Select(o => new DerOctetString(o)).ToList();
        // Same subtraction again, this time against ComputeUnsignedAttributeHashes for this
        // signer.
        var derOctetStrings = ComputeUnsignedAttributeHashes(s, hashAlgorithm).Select(o => new DerOctetString(o)).ToList();

        derObjects.RemoveAll(o => derOctetStrings.Contains(o));

        if (derObjects.Any())
        {
            SdkLogging.Log(
                $"{derObjects.Count} messageImprint items are not contained in the timestamp. The items are:" +
                $"{derObjects}",
                exception: null);
            return results;
        }

        return messageImprintSequence;
    }

    private static Asn1Sequence GetMessageImprintSequenceSignature(Asn1Sequence oId)
    {
        if (oId == null)
        {
            return null;
        }

        // With more than three elements the algorithm sits at position 0 and shifts every list by
        // one. The list checked against ComputeCertificateHashes is at 0 or 1, the one against
        // ComputeRevocationHashes at 1 or 2, and the one against ComputeUnsignedAttributeHashes at
        // 2 or 3.
        int index = 1;
        if (oId.Count > 3)
        {
            index++;
        }

        // A non-sequence element at this position throws InvalidCastException rather than
        // returning null.
        Asn1Sequence messageImprintSequence = (Asn1Sequence)oId[index].ToAsn1Object();
        return messageImprintSequence;
    }

    private static Asn1Sequence GetMessageImprintSequenceCertificatePolicy(Asn1Sequence oId)
    {
        if (oId == null)
        {
            return null;
        }

        // The third list: index 2, or 3 when an algorithm comes first.
        int index = 2;
        if (oId.Count > 3)
        {
            index++;
        }

        Asn1Sequence messageImprintSequenceCertificatePolicy = (Asn1Sequence)oId[index].ToAsn1Object();
        return messageImprintSequenceCertificatePolicy;
    }

    private static Asn1Sequence GetMessageImprintSequence(Asn1Sequence oId)
    {
        if (oId != null)
        {
            // The first list: index 0, or 1 when an algorithm comes first.
            int index = 0;
            if (oId.Count > 3)
            {
                index++;
            }

            Asn1Sequence messageImprintSequence = (Asn1Sequence)oId[index].ToAsn1Object();

            return messageImprintSequence;
        }

        return null;
    }
}
