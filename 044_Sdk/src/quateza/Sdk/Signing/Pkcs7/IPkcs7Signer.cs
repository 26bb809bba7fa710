/*
 * Reads, extends and builds PKCS#7/CMS SignedData with BouncyCastle. It adds signature timestamp
 * tokens to signer infos, merges certificates, CRLs and OCSP responses into an existing signature,
 * hands archive timestamping to ArchiveTimestampBuilder, and prepares attributes, keys and the
 * generator for new signatures. Each public post-processing method follows the same path: it
 * parses the caller's DER bytes with GetCmsSignedDataFromBytes, rebuilds the signer-info or
 * certificate/revocation stores, swaps them into the CmsSignedData and re-encodes the result with
 * EncodeSignedCms. Signatures are selected by ids that Pkcs7Verifier.ComputeSignatureId computes.
 * For new signatures, a derived signer converts the key with GetPrivateKey, builds attributes with
 * GetSignedAttributes and then calls Sign.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using quateza.Sdk.Signing.Certificates;

namespace quateza.Sdk.Signing.Pkcs7
{
    /// <summary>
    /// Declared abstract but has no abstract members. The public entry points are static and need
    /// no subclass, while the protected members (GetSignedAttributes, GetPrivateKey, Sign,
    /// MapSignatureAlgorithms, TimestampSingleSignerInformation,
    /// AddCertificateListToCertificateStore) serve derived signers.
    /// </summary>
    public abstract class IPkcs7Signer
    {
        /// <summary>
        /// OID of signed attribute for adobe revocation information (CRLs/OCSPs)
        /// </summary>
        public const string ADOBE_REVOCATION_INFORMATION = "1.2.840.113583.1.1.8";

        protected string SignatureAlgorithm;

        #region Public methods

        /// <summary>
        /// Add a timestamp to all signatures in the given PKCS#7 data.
        /// </summary>
        /// <param name="signedCms">PKCS#7 data in DER encoded format.</param>
        /// <param name="timestampConfiguration">timestamp configuration</param>
        /// <returns>A byte array in DER encoded format.</returns>
        public static byte[] TimestampAllPkcs7Signatures(byte[] signedCms, Signing.Common.Timestamping.SignatureTimestampConfiguration timestampConfiguration)
        {
            // Parsing runs before the configuration check. A null signedCms therefore reports
            // ArgumentNullException for signedCms, and malformed bytes report ArgumentException,
            // even when the configuration is also missing.
            var cms = GetCmsSignedDataFromBytes(signedCms);

            // The requester is what fetches the tokens, so a configuration without one is rejected
            // the same way as a null configuration, before any signer is touched.
            if (timestampConfiguration?.TimestampRequester == null)
            {
                throw new ArgumentNullException(nameof(timestampConfiguration));
            }

            //create new list to store new signatures
            var signerInformationList = new List<Org.BouncyCastle.Cms.SignerInformation>();
            //walk through all signatures
            foreach (var signer in cms.GetSignerInfos().GetSigners())
            {
                // Each top-level signer is timestamped in enumeration order. Counter-signatures
                // nested inside a signer get no token of their own. A failure for any signer
                // throws out of the method, so no partially timestamped output is returned.
                signerInformationList.Add(TimestampSingleSignerInformation(signer, timestampConfiguration));
            }
            //create new CMS with timestamp signatures
            cms = Org.BouncyCastle.Cms.CmsSignedData.ReplaceSigners(cms, new Org.BouncyCastle.Cms.SignerInformationStore(signerInformationList));
            //return new CMS object signed with timestamp
            return EncodeSignedCms(cms);
        }

        /// <summary>
        /// Timestamps only the last signer in enumeration order and passes every earlier signer
        /// through unchanged, after the same parsing and configuration checks as
        /// TimestampAllPkcs7Signatures. With three signers, i runs 1, 2, 3 and only the third (i ==
        /// Count) goes to the requester. A CMS with no signers comes back with an unchanged, empty
        /// signer set.
        /// </summary>
        public static byte[] TimestampLastPkcs7Signatures(byte[] signedCms, Signing.Common.Timestamping.SignatureTimestampConfiguration timestampConfiguration)
        {
            var cms = GetCmsSignedDataFromBytes(signedCms);

            if (timestampConfiguration?.TimestampRequester == null)
            {
                throw new ArgumentNullException(nameof(timestampConfiguration));
            }

            //create new list to store new signatures
            var signerInformationList = new List<Org.BouncyCastle.Cms.SignerInformation>();
            //walk through all signatures
            var i = 0;
            var signers = cms.GetSignerInfos().GetSigners();
            foreach (var signer in signers)
            {
                // i is incremented before the comparison, which makes it a 1-based position that
                // equals Count exactly on the final element.
                ++i;
                if (i == signers.Count)
                {
                    signerInformationList.Add(TimestampSingleSignerInformation(signer, timestampConfiguration));
                }
                else
                {
                    // Earlier signers are reused as the same objects, so their unsigned
                    // attributes, including any earlier timestamps, are carried over untouched.
                    signerInformationList.Add(signer);
                }
            }
            //create new CMS with timestamp signatures
            cms = Org.BouncyCastle.Cms.CmsSignedData.ReplaceSigners(cms, new Org.BouncyCastle.Cms.SignerInformationStore(signerInformationList));
            //return new CMS object signed with timestamp
            return EncodeSignedCms(cms);
        }
        /// <summary>
        /// Add a timestamp to one specific signature given by the signatureId in the given PKCS#7 data.
        /// </summary>
        /// <param name="signedCms">PKCS#7 data in DER encoded format.</param>
        /// <param name="signatureId">the signature id of the signature which shall be timestamped.</param>
        /// <param name="timestampConfiguration">timestamp configuration</param>
        /// <returns>A byte array in DER encoded format.</returns>
        public static byte[] TimestampSinglePkcs7Signature(byte[] signedCms, string signatureId, Signing.Common.Timestamping.SignatureTimestampConfiguration timestampConfiguration)
        {
            var cms = GetCmsSignedDataFromBytes(signedCms);

            if (timestampConfiguration?.TimestampRequester == null)
            {
                throw new ArgumentNullException(nameof(timestampConfiguration));
            }

            //create new list to store new signatures
            var signerInformationList = new List<Org.BouncyCastle.Cms.SignerInformation>();
            // The loop does not stop at the first match. If several top-level signers compute the
            // same id, every one of them is timestamped, and the flag only records that at least
            // one matched.
            var timestampedSignatureFound = false;
            //walk through all signatures
            foreach (var signer in cms.GetSignerInfos().GetSigners())
            {
                // IsSignatureWithId recomputes the signer's id and compares it ignoring case under
                // the current culture.
                if (IsSignatureWithId(signer, signatureId))
                {
                    //apply timestamp to this signature
                    signerInformationList.Add(TimestampSingleSignerInformation(signer, timestampConfiguration));
                    timestampedSignatureFound = true;
                }
                else
                {
                    //test counter signatures
                    foreach (var counterSigner in signer.GetCounterSignatures().GetSigners())
                    {
                        // Counter-signers are scanned only for signers that did not match
                        // themselves. A hit means the caller named a nested signature, which this
                        // method refuses, so the whole call fails instead of returning the CMS
                        // unchanged.
                        if (IsSignatureWithId(counterSigner, signatureId))
                        {
                            throw new ArgumentException("selected signature is a counter signature, not a signature of the CMS, and therefore cannot be timestamped", nameof(signatureId));
                        }
                    }

                    //do not timestamp this signature
                    signerInformationList.Add(signer);
                }
            }
            // Checked only after the full loop. The not-found error is therefore raised only when
            // no top-level signer matched and no counter-signer triggered the earlier exception.
            if (!timestampedSignatureFound)
            {
                throw new ArgumentException("no signature with the given signatureId could be found. Did you mistype the signature id?", nameof(signatureId));
            }

            //create new CMS with timestamp signatures
            cms = Org.BouncyCastle.Cms.CmsSignedData.ReplaceSigners(cms, new Org.BouncyCastle.Cms.SignerInformationStore(signerInformationList));
            //return new CMS object signed with timestamp
            return EncodeSignedCms(cms);
        }
        /// <summary>
        /// Merges validation material into an existing signature without touching any signer info.
        /// The SignedData certificate and revocation fields lie outside what the signatures cover,
        /// so the signatures stay verifiable. Existing certificates, CRLs and OCSP responses are
        /// collected first and the new ones are appended after them. Certificates are deduplicated,
        /// while CRLs and OCSP responses are appended even if already present. A null list for any
        /// of the three inputs adds nothing.
        /// </summary>
        public static byte[] AddLongTimeInformationToPkcs7Signature(byte[] signedCms, List<X509Certificate2> certificates, List<byte[]> crls, List<byte[]> ocspResponses)
        {
            var cms = GetCmsSignedDataFromBytes(signedCms);
            //collect existing certificate, crl and ocsp information
            var certList = new List<Org.BouncyCastle.X509.X509Certificate>();
            var certStoreEnumerable = cms.GetCertificates();
            if (certStoreEnumerable != null)
            {
                // EnumerateMatches(null) applies no selector, so every stored certificate is
                // returned.
                var currentCertStoreCerts = certStoreEnumerable.EnumerateMatches(null);
                foreach (var certObj in currentCertStoreCerts)
                {
                    certList.Add(certObj);
                }
            }

            // certList is grown in place with each new certificate not already present, and the
            // returned store is the one written back below.
            var certStore = AddCertificateListToCertificateStore(certificates, certList);

            var currentCrlStore = cms.GetCrls();
            var crlList = new List<Org.BouncyCastle.X509.X509Crl>();
            if (currentCrlStore != null)
            {
                var currentCrlStoreCrls = currentCrlStore.EnumerateMatches(null);
                foreach (var crl in currentCrlStoreCrls)
                {
                    crlList.Add(crl);
                }
            }

            // Only revocation entries stored under the OCSP response format id are collected.
            // Entries under any other format id are not carried into the rebuilt revocation set.
            var currentOcspStore = cms.GetOtherRevInfos(Org.BouncyCastle.Asn1.Cms.CmsObjectIdentifiers.id_ri_ocsp_response);
            var ocspList = new List<Org.BouncyCastle.Asn1.Cms.OtherRevocationInfoFormat>();
            if (currentOcspStore != null)
            {
                var currentOcspStoreOcsps = currentOcspStore.EnumerateMatches(null);
                foreach (var ocsp in currentOcspStoreOcsps)
                {
                    // GetOtherRevInfos yields the bare response objects. Each one is therefore
                    // wrapped again in OtherRevocationInfoFormat with the OCSP id, matching the
                    // store type the replace call takes.
                    ocspList.Add(new Org.BouncyCastle.Asn1.Cms.OtherRevocationInfoFormat(Org.BouncyCastle.Asn1.Cms.CmsObjectIdentifiers.id_ri_ocsp_response, ocsp));
                }
            }

            //append new crl and ocsp
            if (crls != null && crls.Count > 0)
            {
                foreach (var crlByteArray in crls)
                {
                    // Each CRL must be readable by X509CrlParser. If parsing throws, the exception
                    // propagates and no output is produced.
                    crlList.Add(new Org.BouncyCastle.X509.X509CrlParser().ReadCrl(crlByteArray));
                }
            }
            if (ocspResponses != null && ocspResponses.Count > 0)
            {
                foreach (var ocspresp in ocspResponses)
                {
                    // Each OCSP response is read as one ASN.1 object and stored as given. It is
                    // not parsed into a response structure or checked for validity here.
                    ocspList.Add(new Org.BouncyCastle.Asn1.Cms.OtherRevocationInfoFormat(Org.BouncyCastle.Asn1.Cms.CmsObjectIdentifiers.id_ri_ocsp_response, new Org.BouncyCastle.Asn1.Asn1InputStream(ocspresp).ReadObject()));
                }
            }
            // The certificates and the revocation field of the copy are rebuilt from the merged
            // stores, while the signer infos and the encapsulated content are carried over.
            cms = Org.BouncyCastle.Cms.CmsSignedData.ReplaceCertificatesAndRevocations(cms, certStore, Org.BouncyCastle.Utilities.Collections.CollectionUtilities.CreateStore(crlList), null, Org.BouncyCastle.Utilities.Collections.CollectionUtilities.CreateStore(ocspList));

            return EncodeSignedCms(cms);
        }

        /// <summary>
        /// Checks the configuration before parsing, the reverse order of the timestamp methods, so
        /// when both inputs are bad the configuration error wins. ArchiveTimestampBuilder produces
        /// and encodes the result and receives both the whole parsed CMS and the chosen signer.
        /// </summary>
        public static byte[] AddArchiveTimestampToPkcs7Signature(byte[] signedCms, string signatureId, Signing.Common.Timestamping.SignatureTimestampConfiguration timestampConfiguration)
        {
            if (timestampConfiguration?.TimestampRequester == null)
            {
                throw new ArgumentNullException(nameof(timestampConfiguration));
            }

            var cms = GetCmsSignedDataFromBytes(signedCms);

            // FindSignerInformation also matches counter-signature ids but returns the enclosing
            // top-level signer. Passing a counter-signature id therefore archive-timestamps its
            // parent signature.
            var signature = FindSignerInformation(cms, signatureId);

            if (signature != null)
            {
                return new global::ArchiveTimestampBuilder(cms).AddArchiveTimestamp(signature, timestampConfiguration);
            }

            throw new ArgumentException("no signature with the given signatureId could be found. Did you mistype the signature id?", nameof(signatureId));
        }
        #endregion

        #region helper methods

        /// <summary>
        /// Linear search over the top-level signers: each signer is checked, then its direct
        /// counter-signers, before moving on, and the first hit wins. A counter-signer match
        /// returns the top-level signer holding it, not the counter-signer. Counter-signatures
        /// nested deeper than one level are not searched, and null means nothing matched.
        /// </summary>
        internal static Org.BouncyCastle.Cms.SignerInformation FindSignerInformation(Org.BouncyCastle.Cms.CmsSignedData cmsSignedData, string signatureId)
        {
            foreach (var signer in cmsSignedData.GetSignerInfos().GetSigners())
            {
                if (IsSignatureWithId(signer, signatureId))
                    return signer;
                //test counter signatures
                foreach (var counterSigner in signer.GetCounterSignatures().GetSigners())
                {
                    if (IsSignatureWithId(counterSigner, signatureId))
                        return signer;
                }
            }
            return null;
        }

        /// <summary>
        /// The id is recomputed for every comparison. Because the comparison ignores case under the
        /// current culture, ids that differ only in letter case count as equal.
        /// </summary>
        private static bool IsSignatureWithId(Org.BouncyCastle.Cms.SignerInformation s, string signatureId)
        {
            return Pkcs7Verifier.ComputeSignatureId(s).Equals(signatureId, StringComparison.CurrentCultureIgnoreCase);
        }

        /// <summary>
        /// Single point where caller bytes become CmsSignedData. Any exception from the
        /// BouncyCastle constructor is replaced by an ArgumentException without an inner exception,
        /// so callers never see the parser's own message.
        /// </summary>
        private static Org.BouncyCastle.Cms.CmsSignedData GetCmsSignedDataFromBytes(byte[] signedCms)
        {
            Org.BouncyCastle.Cms.CmsSignedData cms;
            if (signedCms == null)
            {
                throw new ArgumentNullException(nameof(signedCms));
            }
            try
            {
                //create bouncy castle object from byte array
                cms = new Org.BouncyCastle.Cms.CmsSignedData(signedCms);
            }
            catch (Exception)
            {
                throw new ArgumentException("Cannot load signedCMS. Format not supported or data broken");
            }
            return cms;
        }

        /// <summary>
        /// Returns the encapsulated content as bytes. For a detached signature SignedContent is
        /// null and so is the result, so callers must handle null.
        /// </summary>
        internal static byte[] GetSignedContentBytes(Org.BouncyCastle.Cms.CmsSignedData s)
        {
            byte[] signedContent = null;
            if (s.SignedContent != null)
            {
                using (var ms = new System.IO.MemoryStream())
                {
                    // Write streams the content into the memory stream, and ToArray copies the
                    // bytes out before the using block disposes the stream.
                    s.SignedContent.Write(ms);
                    ms.Flush();
                    signedContent = ms.ToArray();
                }
            }
            return signedContent;
        }

        /// <summary>
        /// Adds the certificate list to the given list of certificates. The user certificate has to be added seperatly.
        /// </summary>
        /// <param name="certificateList">The certificate list to add.</param>
        /// <param name="certList">The cert list.</param>
        /// <returns></returns>
        protected static Org.BouncyCastle.Utilities.Collections.IStore<Org.BouncyCastle.X509.X509Certificate> AddCertificateListToCertificateStore(List<X509Certificate2> certificateList, List<Org.BouncyCastle.X509.X509Certificate> certList)
        {
            // A null certificateList leaves certList unchanged and only wraps it in a store. Null
            // entries in the list are skipped.
            if (certificateList != null)
            {
                foreach (var cert in certificateList)
                {
                    if (cert == null)
                    {
                        continue;
                    }
                    var boucyCastleCert = Org.BouncyCastle.Security.DotNetUtilities.FromX509Certificate(cert);
                    // Contains uses the BouncyCastle certificate's equality, which compares the
                    // certificate structure. A certificate already in the CMS is therefore not
                    // added twice, even though the converted object is a new instance.
                    if (certList.Contains(boucyCastleCert))
                    {
                        continue;
                    }
                    certList.Add(boucyCastleCert);
                }
            }

            return Org.BouncyCastle.Utilities.Collections.CollectionUtilities.CreateStore(certList);
        }

        /// <summary>
        /// Add a timestamp to the given signer information.
        /// </summary>
        /// <param name="signer">signer information (from signature) which shall be timestamped.</param>
        /// <param name="timestampConfiguration">timestamp configuration</param>
        /// <returns>signer information with timestamp.</returns>
        protected static Org.BouncyCastle.Cms.SignerInformation TimestampSingleSignerInformation(Org.BouncyCastle.Cms.SignerInformation signer, Signing.Common.Timestamping.SignatureTimestampConfiguration timestampConfiguration)
        {
            // Checked again here because derived signers can call this protected helper directly,
            // not only through the public timestamp methods.
            if (timestampConfiguration?.TimestampRequester == null)
            {
                throw new ArgumentNullException(nameof(timestampConfiguration));
            }

            // The digest comes from the configuration's HashAlgorithm via MapSignatureAlgorithms.
            // An enum value outside the five mapped ones throws ArgumentOutOfRangeException before
            // any hashing.
            var digest = Org.BouncyCastle.Security.DigestUtilities.GetDigest(new Org.BouncyCastle.Asn1.DerObjectIdentifier(MapSignatureAlgorithms(timestampConfiguration.HashAlgorithm)));
            if (digest == null)
            {
                throw new ArgumentException("Could not create hash algorithm");
            }

            // The token covers the signature value, not the signed content. For a signature value
            // S, the requester receives H(S), where H is the configured digest.
            var hashInput = signer.GetSignature();
            digest.BlockUpdate(hashInput, 0, hashInput.Length);
            var hash = Org.BouncyCastle.Security.DigestUtilities.DoFinal(digest);

            //request a timestamp for this signature
            var timestampResponse = (Signing.Common.Timestamping.ExternalTimestampResponse)timestampConfiguration.TimestampRequester.GetTimeStamp(hash, MapSignatureAlgorithms(timestampConfiguration.HashAlgorithm), timestampConfiguration.SkipTimestampTokenCertificateVerification, timestampConfiguration.SkipNonce);
            // The requester's result must be an ExternalTimestampResponse or the cast throws
            // InvalidCastException. Its raw bytes are parsed as a full TimeStampResp, and only the
            // contained TimeStampToken is kept in the attribute.
            var timestampResp = Org.BouncyCastle.Asn1.Tsp.TimeStampResp.GetInstance(new Org.BouncyCastle.Asn1.Asn1InputStream(timestampResponse.Asn1TimeStampResponse).ReadObject());

            //extract attribute timestamp token (asn1 data) from response
            var tsAttribute = new Org.BouncyCastle.Asn1.Cms.Attribute(Org.BouncyCastle.Asn1.Pkcs.PkcsObjectIdentifiers.IdAASignatureTimeStampToken, new Org.BouncyCastle.Asn1.DerSet(timestampResp.TimeStampToken));

            //embed received token (asn1 data) into signature
            Org.BouncyCastle.Asn1.Asn1EncodableVector unsignedAttributesVector = null;
            // Existing unsigned attributes, such as counter-signatures or earlier timestamps, are
            // kept and the new token is appended after them. A signer without unsigned attributes
            // gets a fresh vector holding only the token.
            var existingUnsignedAttributes = signer.UnsignedAttributes;
            if (existingUnsignedAttributes != null)
            {
                unsignedAttributesVector = existingUnsignedAttributes.ToAsn1EncodableVector();
                unsignedAttributesVector?.Add(tsAttribute);
            }
            if (unsignedAttributesVector == null)
            {
                unsignedAttributesVector = new Org.BouncyCastle.Asn1.Asn1EncodableVector { tsAttribute };
            }
            var unsignedAttributes = new Org.BouncyCastle.Asn1.Cms.AttributeTable(unsignedAttributesVector);

            // Only the unsigned attribute table is replaced. The signed attributes and the
            // signature value stay as they were, so the existing signature still verifies.
            return Org.BouncyCastle.Cms.SignerInformation.ReplaceUnsignedAttributes(signer, unsignedAttributes);
        }

        /// <summary>
        /// Builds the certificate store embedded in new signatures: the signer certificate first,
        /// then every entry of currentCertChain in its given order, with no deduplication. A null
        /// chain embeds only the signer certificate.
        /// </summary>
        private static Org.BouncyCastle.Utilities.Collections.IStore<Org.BouncyCastle.X509.X509Certificate> GenerateCertificateListFromCertificate(Org.BouncyCastle.X509.X509Certificate certificate, List<X509Certificate2> currentCertChain)
        {
            var certList = new List<Org.BouncyCastle.X509.X509Certificate>
            {
                certificate
            };
            if (currentCertChain != null)
            {
                foreach (var cert in currentCertChain)
                {
                    var bouncyCastleCert = Org.BouncyCastle.Security.DotNetUtilities.FromX509Certificate(cert);
                    certList.Add(bouncyCastleCert);
                }
            }
            try
            {
                return Org.BouncyCastle.Utilities.Collections.CollectionUtilities.CreateStore(certList);
            }
            catch (ArgumentException e)
            {
                // An ArgumentException from store creation is rethrown as CmsException with the
                // chain message and the original exception as its inner exception.
                throw new Org.BouncyCastle.Cms.CmsException("Certificate chain does not properly chain up.", e);
            }
        }

        /// <summary>
        /// Round-trips the encoding through an Asn1Object so the returned bytes are DER. GetEncoded
        /// may use BER forms such as indefinite lengths, while GetDerEncoded re-emits everything
        /// with definite lengths and sorted SET contents.
        /// </summary>
        public static byte[] EncodeSignedCms(Org.BouncyCastle.Cms.CmsSignedData signedData)
        {
            // In order to get "unsignedAttr" in the attributed output, we neet to jump through some extra hoops.
            // http://stackoverflow.com/questions/21061909/csharp-bouncycastle-sets-unsignedattr-as-implicit
            // https://www.bouncycastle.org/csharpdocs/html/d5c9b241-5b8c-5ef2-a6da-3e539ea91650.htm
            return Org.BouncyCastle.Asn1.Asn1Object.FromByteArray(signedData.GetEncoded()).GetDerEncoded();
        }
        
        /// <summary>
        /// Parses each encoded item as ASN.1, groups the items in one SEQUENCE and appends it to
        /// revocationInfos under an explicit context tag numbered revocationType. With tag 0, two
        /// CRLs become [0] SEQUENCE { crl1, crl2 }. Bytes that are not valid ASN.1 make
        /// FromByteArray throw, and an empty input list still adds a tagged empty SEQUENCE.
        /// </summary>
        private static void AddGeneralNamesToRevocationList(IList revocationInfos, List<byte[]> encodedRevocations, int revocationType)
        {
            var revocationInfoList = new List<Org.BouncyCastle.Asn1.Asn1Encodable>();
            foreach (var encodedRevocation in encodedRevocations)
            {
                revocationInfoList.Add(Org.BouncyCastle.Asn1.Asn1Object.FromByteArray(encodedRevocation));
            }
            var asn1OcspList = new Org.BouncyCastle.Asn1.DerSequence(revocationInfoList.ToArray());
            var taggedValue = new Org.BouncyCastle.Asn1.DerTaggedObject(revocationType, asn1OcspList);
            revocationInfos.Add(taggedValue);
        }

        /// <summary>
        /// Generates the signed attribute table containing OCSP (if existing), CRL (if existing) and signing time.
        /// </summary>
        /// <param name="ocspResponses">The ocsp responses (DER encoded byte array).</param>
        /// <param name="crlData">The CRL data (DER encoded byte array).</param>
        /// <param name="localTime">The local time.</param>
        /// <param name="signingCertificate">The signing certificate.</param>
        /// <returns></returns>
        public static Org.BouncyCastle.Asn1.Cms.AttributeTable GetSignedAttributeTable(List<byte[]> ocspResponses, List<byte[]> crlData, DateTime? localTime, X509Certificate2 signingCertificate)
        {
            // Contains: OCSPS, CRLs, Signing Time (if existing and not for adobe pkcs#7 signature)
            var signedAttributesVector = new List<Org.BouncyCastle.Asn1.Asn1Encodable>();
            //add revocation attribute
            if (crlData != null && crlData.Count > 0)
            {
                // CRLs are parsed by CertificateRevocationChecker.ParseCrl and re-encoded before
                // use, so malformed CRL bytes fail here. The OCSP responses below are taken as
                // given.
                var crlsOut = new List<byte[]>();
                foreach (var crl in crlData)
                {
                    crlsOut.Add(CertificateRevocationChecker.ParseCrl(crl).GetEncoded());
                }

                AddGeneralNamesToRevocationList(signedAttributesVector, crlsOut, 0);
            }
            if (ocspResponses != null && ocspResponses.Count > 0)
            {
                AddGeneralNamesToRevocationList(signedAttributesVector, ocspResponses, 1);
            }

            Org.BouncyCastle.Asn1.Asn1EncodableVector signedAttributes;
            // Both revocation kinds go into one attribute under ADOBE_REVOCATION_INFORMATION,
            // whose value is SET { SEQUENCE { [0] SEQUENCE of CRLs, [1] SEQUENCE of OCSP responses
            // } }. With only OCSP data the inner sequence holds just the [1] element, and with
            // neither no revocation attribute is written.
            if (signedAttributesVector.Count > 0) //add revocation information only if certificate information was given
            {
                var revocationData = Org.BouncyCastle.Asn1.Asn1EncodableVector.FromEnumerable(signedAttributesVector);
                signedAttributes = new Org.BouncyCastle.Asn1.Asn1EncodableVector(new Org.BouncyCastle.Asn1.Cms.Attribute(new Org.BouncyCastle.Asn1.DerObjectIdentifier(ADOBE_REVOCATION_INFORMATION), new Org.BouncyCastle.Asn1.DerSet(new Org.BouncyCastle.Asn1.DerSequence(revocationData))));
            }
            else //empty asn1 set
            {
                signedAttributes = new Org.BouncyCastle.Asn1.Asn1EncodableVector();
            }

            if (localTime.HasValue) //add signing time if no adobe style signature shall be generated (signing time would be added twice in that case, but that shall be avoided by this method)
            {
                // Add The Signing Time To The Signed Attributes, need to reapply local time or [IPkcs7Signer.Sign] will switch to using DateTime.Now;
                var time = new Org.BouncyCastle.Asn1.Cms.Time(localTime.Value);
                // The signing-time attribute holds the caller's localTime wrapped in a CMS Time
                // value as its single SET element.
                var signingTimeAttribute = new Org.BouncyCastle.Asn1.Cms.Attribute(Org.BouncyCastle.Asn1.Cms.CmsAttributes.SigningTime, new Org.BouncyCastle.Asn1.DerSet(time));
                signedAttributes.Add(signingTimeAttribute);
            }

            if (signingCertificate != null) //add signing certificate reference for Acrobat DSS management
            {
                // The BouncyCastle copy is used only to read the issuer name and serial number.
                // The hash below is taken over the .NET RawData, the certificate's encoded bytes.
                var bouncyCastleSigningCert = Org.BouncyCastle.Security.DotNetUtilities.FromX509Certificate(signingCertificate);
                using (var sha256 = new SHA256Managed())
                {
                    // Create certificate hash
                    var certHash = sha256.ComputeHash(signingCertificate.RawData);
                    // Create issuer serial
                    var issuerName = new Org.BouncyCastle.Asn1.X509.GeneralName(bouncyCastleSigningCert.IssuerDN);
                    var generalName = new Org.BouncyCastle.Asn1.X509.GeneralNames(issuerName);
                    // IssuerSerial names the certificate by its issuer, given as a single
                    // directory-name GeneralName, together with its serial number.
                    var issuerSerial = new Org.BouncyCastle.Asn1.X509.IssuerSerial(generalName, new Org.BouncyCastle.Asn1.DerInteger(bouncyCastleSigningCert.SerialNumber));

                    // Create EssCertIDv2 instance of certificate hash and issuer serial
                    var digestAlgorithm = new Org.BouncyCastle.Asn1.X509.AlgorithmIdentifier(new Org.BouncyCastle.Asn1.DerObjectIdentifier(quateza.Sdk.Crypto.Utilities.Digests.Digest.MapDigestAlgorithmToOid(quateza.Sdk.Crypto.Utilities.Digests.Digest.DigestAlgorithms.Sha256)));
                    // The certificate hash is fixed to SHA-256 whatever the signature's
                    // HashAlgorithm is. The OID in the EssCertIDv2 must name the algorithm
                    // actually used for certHash, so the two change together.
                    var essCertIdv2 = new Org.BouncyCastle.Asn1.Ess.EssCertIDv2(digestAlgorithm, certHash, issuerSerial);


                    // Create SigningCertificateV2 instance from our EssCertIdv2 instance
                    var signingCertificateV2 = new Org.BouncyCastle.Asn1.Ess.SigningCertificateV2(new[] { essCertIdv2 });

                    // Create the attribute and set its value to our SigningCertificateV2 instance
                    var signingCertificateV2Attribute =
                        new Org.BouncyCastle.Asn1.Cms.Attribute(
                            Org.BouncyCastle.Asn1.Pkcs.PkcsObjectIdentifiers.IdAASigningCertificateV2,
                            //  See RFC 5126 for ASN.1 for this attribute.
                            new Org.BouncyCastle.Asn1.DerSet(signingCertificateV2));
                    // Added after the signing time, so with all inputs present the vector holds
                    // revocation info, signing time and signing certificate in that order.
                    // AttributeTable indexes them by OID.
                    signedAttributes.Add(signingCertificateV2Attribute);
                }
            }

            // When every input is null or empty, the result is an empty attribute table.
            return new Org.BouncyCastle.Asn1.Cms.AttributeTable(signedAttributes);
        }

        /// <summary>
        /// Gets the signed attributes including ocsp (if existing), crl (if existing) and signing time.
        /// </summary>
        /// <param name="ocspResponses">The ocsp responses (DER encoded byte array).</param>
        /// <param name="crlData">The CRL data (DER encoded byte array).</param>
        /// <param name="localTime">The local time.</param>
        /// <param name="signingCertificate">The signing certificate.</param>
        /// <returns></returns>
        protected Org.BouncyCastle.Cms.DefaultSignedAttributeTableGenerator GetSignedAttributes(List<byte[]> ocspResponses, List<byte[]> crlData, DateTime? localTime, X509Certificate2 signingCertificate)
        {
            // The generator starts from this table and, when attributes are produced at signing,
            // adds the content-type and message-digest attributes computed from the content being
            // signed.
            return new Org.BouncyCastle.Cms.DefaultSignedAttributeTableGenerator(GetSignedAttributeTable(ocspResponses, crlData, localTime, signingCertificate));
        }

        /// <summary>
        /// Converts a .NET private key into a BouncyCastle key pair by exporting its parameters
        /// including the private parts, so a key that cannot be exported makes ExportParameters
        /// throw. DSA is checked before RSA, and any other key type, such as an ECDsa key, is
        /// rejected with ArgumentException.
        /// </summary>
        protected static Org.BouncyCastle.Crypto.AsymmetricCipherKeyPair GetPrivateKey(AsymmetricAlgorithm privateKey)
        {
            var dsa = privateKey as DSA;
            if (dsa != null)
                return GetPrivateKey(dsa.ExportParameters(true));
            var rsa = privateKey as RSA;
            if (rsa != null)
                return GetPrivateKey(rsa.ExportParameters(true));
            throw new ArgumentException("privateKey", "Only RSA and DSA keys are supported");
        }

        private static Org.BouncyCastle.Crypto.AsymmetricCipherKeyPair GetPrivateKey(DSAParameters dp)
        {
            Org.BouncyCastle.Crypto.Parameters.DsaValidationParameters validationParameters = null;
            // Seed and Counter are optional in DSAParameters and become validation parameters only
            // when a seed was exported.
            if (dp.Seed != null)
            {
                validationParameters = new Org.BouncyCastle.Crypto.Parameters.DsaValidationParameters(dp.Seed, dp.Counter);
            }

            // BigInteger(1, bytes) reads .NET's big-endian unsigned bytes as a positive value, so
            // a leading byte 0x80 means 128 rather than -128. The public and private halves share
            // these domain parameters.
            var p = new Org.BouncyCastle.Crypto.Parameters.DsaParameters(new Org.BouncyCastle.Math.BigInteger(1, dp.P),
                                                                   new Org.BouncyCastle.Math.BigInteger(1, dp.Q),
                                                                   new Org.BouncyCastle.Math.BigInteger(1, dp.G),
                                                                   validationParameters);
            var publicKey = new Org.BouncyCastle.Crypto.Parameters.DsaPublicKeyParameters(new Org.BouncyCastle.Math.BigInteger(1, dp.Y), p);
            var privateKeyFinal = new Org.BouncyCastle.Crypto.Parameters.DsaPrivateKeyParameters(new Org.BouncyCastle.Math.BigInteger(1, dp.X), p);

            return new Org.BouncyCastle.Crypto.AsymmetricCipherKeyPair(publicKey, privateKeyFinal);
        }

        private static Org.BouncyCastle.Crypto.AsymmetricCipherKeyPair GetPrivateKey(RSAParameters p)
        {
            var modulus = new Org.BouncyCastle.Math.BigInteger(1, p.Modulus);
            var pubExp = new Org.BouncyCastle.Math.BigInteger(1, p.Exponent);

            // false marks this as the public half. The private half below carries all eight
            // RSAParameters fields as a CRT key.
            var publicKey = new Org.BouncyCastle.Crypto.Parameters.RsaKeyParameters(false, modulus, pubExp);
            var privateKeyFinal = new Org.BouncyCastle.Crypto.Parameters.RsaPrivateCrtKeyParameters(modulus, pubExp,
                new Org.BouncyCastle.Math.BigInteger(1, p.D),
                new Org.BouncyCastle.Math.BigInteger(1, p.P),
                new Org.BouncyCastle.Math.BigInteger(1, p.Q),
                new Org.BouncyCastle.Math.BigInteger(1, p.DP),
                new Org.BouncyCastle.Math.BigInteger(1, p.DQ),
                new Org.BouncyCastle.Math.BigInteger(1, p.InverseQ));

            return new Org.BouncyCastle.Crypto.AsymmetricCipherKeyPair(publicKey, privateKeyFinal);
        }

        /// <summary>
        /// Despite the name, returns a digest OID string for the digest algorithm. That OID creates
        /// the digest in TimestampSingleSignerInformation, names the digest to the timestamp
        /// requester and sets the signer digest in Sign. Unlisted enum values throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        protected static string MapSignatureAlgorithms(quateza.Sdk.Crypto.Utilities.Digests.Digest.DigestAlgorithms hashAlgorithm)
        {
            switch (hashAlgorithm)
            {
                case quateza.Sdk.Crypto.Utilities.Digests.Digest.DigestAlgorithms.Md5:
                    return Org.BouncyCastle.Cms.CmsSignedGenerator.DigestMD5;
                case quateza.Sdk.Crypto.Utilities.Digests.Digest.DigestAlgorithms.Sha1:
                    return Org.BouncyCastle.Cms.CmsSignedGenerator.DigestSha1;
                case quateza.Sdk.Crypto.Utilities.Digests.Digest.DigestAlgorithms.Sha256:
                    return Org.BouncyCastle.Cms.CmsSignedGenerator.DigestSha256;
                case quateza.Sdk.Crypto.Utilities.Digests.Digest.DigestAlgorithms.Sha384:
                    return Org.BouncyCastle.Cms.CmsSignedGenerator.DigestSha384;
                case quateza.Sdk.Crypto.Utilities.Digests.Digest.DigestAlgorithms.Sha512:
                    return Org.BouncyCastle.Cms.CmsSignedGenerator.DigestSha512;
                default:
                    throw new ArgumentOutOfRangeException(nameof(hashAlgorithm));
            }
        }

        /// <summary>
        /// Produces a new CmsSignedData for one signer. When configuration.AdobeSignature is true,
        /// the generator is told to remove the signing time and no CRLs or OCSP responses go into
        /// the SignedData revocation fields. Otherwise the configured CRLs and OCSP responses are
        /// embedded there before the signer is added.
        /// </summary>
        protected static Org.BouncyCastle.Cms.CmsSignedData Sign(Org.BouncyCastle.X509.X509Certificate cert, Org.BouncyCastle.Crypto.AsymmetricCipherKeyPair ake, Org.BouncyCastle.Cms.CmsProcessable data, Org.BouncyCastle.Cms.DefaultSignedAttributeTableGenerator signedAttributes, Pkcs7Configuration configuration)
        {
            // Apply CRLs and OCSP before building/signing
            var signGen = new Org.BouncyCastle.bouncyCastleWrapper.CMSSignedHashGenerator { RemoveSigningTime = configuration.AdobeSignature };
            if(!configuration.AdobeSignature)
            {
                if (configuration.CrlData != null || configuration.OcspResponses != null)
                {
                    if (configuration.CrlData != null && configuration.CrlData.Count > 0)
                    {
                        var crls = new List<Org.BouncyCastle.X509.X509Crl>();
                        foreach (var crlByteArray in configuration.CrlData)
                        {
                            // Each CRL is parsed with X509CrlParser, so a malformed CRL aborts
                            // signing before the signer is added.
                            crls.Add(new Org.BouncyCastle.X509.X509CrlParser().ReadCrl(crlByteArray));
                        }
                        signGen.AddCrls(Org.BouncyCastle.Utilities.Collections.CollectionUtilities.CreateStore(crls));
                    }
                    if (configuration.OcspResponses != null && configuration.OcspResponses.Count > 0)
                    {
                        var ocsps = new List<Org.BouncyCastle.Asn1.Asn1Encodable>();
                        foreach (var ocspresp in configuration.OcspResponses)
                        {
                            // OCSP responses are embedded as raw ASN.1 objects under the OCSP
                            // response format id, without further parsing.
                            ocsps.Add(Org.BouncyCastle.Asn1.Asn1Object.FromByteArray(ocspresp));
                        }
                        signGen.AddOtherRevocationInfos(Org.BouncyCastle.Asn1.Cms.CmsObjectIdentifiers.id_ri_ocsp_response, Org.BouncyCastle.Utilities.Collections.CollectionUtilities.CreateStore(ocsps));
                    }
                }
            }
            
            var sigAlgo = MapSignatureAlgorithms(configuration.HashAlgorithm);
            // With an attribute generator, the signer gets those signed attributes and no
            // unsigned-attribute generator (null). Without one, the overload lacking attribute
            // arguments is used.
            if (signedAttributes != null)
                signGen.AddSigner(ake.Private, cert, sigAlgo, signedAttributes, null);
            else
                signGen.AddSigner(ake.Private, cert, sigAlgo);

            // The embedded certificates are the signer certificate followed by
            // RootCertificateChain. A chain the store cannot hold surfaces as CmsException.
            var certList = GenerateCertificateListFromCertificate(cert, configuration.RootCertificateChain);
            signGen.AddCertificates(certList);
            // Detached controls encapsulation: when it is false, true is passed and the content is
            // embedded; when it is true, the output carries only the signature and
            // GetSignedContentBytes would return null for it.
            return signGen.Generate(data, !configuration.Detached);
        }

        #endregion
    }
}
