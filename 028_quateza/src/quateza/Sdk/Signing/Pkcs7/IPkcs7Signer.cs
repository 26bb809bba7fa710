using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using BouncyWrapper;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Cms;
using Org.BouncyCastle.Asn1.Ess;
using Org.BouncyCastle.Asn1.Pkcs;
using Org.BouncyCastle.Asn1.Tsp;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Cms;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;
using Org.BouncyCastle.X509.Store;
using quateza.Sdk.Signing.Common.Timestamping;
using X509Certificate = Org.BouncyCastle.X509.X509Certificate;

namespace quateza.Sdk.Signing.Pkcs7
{
    /// <summary>
    /// General methods for implementing an IPkcs7Signer.
    /// </summary>
    /// <remarks>The functionality of this class is based on a question posted
    /// <a href="http://stackoverflow.com/questions/12784674/signing-with-sha256-using-bouncy-castle-csharp-asnencodable-byte-not-accepted">
    /// here on stackoverflow.com
    /// </a>.</remarks>
    public abstract class IPkcs7Signer
    {
        #region constants
        /// <summary>
        /// The OID to encode Revocation Information.
        /// </summary>
        public const string ADOBE_REVOCATION_INFORMATION = "1.2.840.113583.1.1.8";
        #endregion

        #region fields
        /// <summary>
        /// The signature algorithm used for signing.
        /// </summary>
        protected string SignatureAlgorithm;
        #endregion

        #region static fields

        /// <summary>
        /// The OID to encode Signing-Certificate-V2.
        /// </summary>
        public static readonly DerObjectIdentifier SigningCertificateV2 = PkcsObjectIdentifiers.IdAASigningCertificateV2;
        #endregion

        #region public methods

        /// <summary>
        /// Adds a timestamp to every signature contained in a signedCMS (e.g. as required by qualified signatures).
        /// </summary>
        /// <param name="signedCms">Instance of a SignedCms in DER format.</param>
        /// <param name="timestampConfiguration">configuration parameter for adding timestamps that contains the timestamp requester instance that will be used to add timestamps to the file.</param>
        /// <returns>A timestamped SignedCms-instance in DER format.</returns>
        public static byte[] TimestampAllPkcs7Signatures(byte[] signedCms, SignatureTimestampConfiguration timestampConfiguration)
        {
            var ret = DecryptBytes(signedCms);
            if (timestampConfiguration?.TimestampRequester == null)
            {
                throw new ArgumentNullException("timestampConfiguration");
            }

            // Signers are added in their original order, so each output signer keeps its position
            // in the signer set.
            var c = new ArrayList();
            var signers = ret.GetSignerInfos().GetSigners();
            foreach (SignerInformation pkcs7Signer in signers)
            {
                c.Add(TimestampSingleSignerInformation(pkcs7Signer, timestampConfiguration));
            }

            // ReplaceSigners rebuilds the SignedData with the new signer store; certificates, CRLs
            // and content are carried over unchanged.
            ret = CmsSignedData.ReplaceSigners(ret, new SignerInformationStore(c));
            return EncodeSignedCms(ret);
        }

        /// <summary>
        /// Adds a timestamp to the last signature contained in a signedCMS (e.g. as required by qualified signatures).
        /// </summary>
        /// <param name="signedCms">Instance of a SignedCms in DER format.</param>
        /// <param name="timestampConfiguration">configuration parameter for adding timestamps that contains the timestamp requester instance that will be used to add timestamps to the file.</param>
        /// <returns>A timestamped SignedCms-instance in DER format.</returns>
        public static byte[] TimestampLastPkcs7Signatures(byte[] signedCms, SignatureTimestampConfiguration timestampConfiguration)
        {
            var ret = DecryptBytes(signedCms);
            if (timestampConfiguration?.TimestampRequester == null)
            {
                throw new ArgumentNullException("timestampConfiguration");
            }

            var c = new ArrayList();
            var i = 0;
            var signers = ret.GetSignerInfos().GetSigners();
            foreach (SignerInformation pkcs7Signer in signers)
            {
                i++;
                // The last signer is the one at the end of the enumeration; with a single signer
                // that signer is timestamped, with none nothing is timestamped and the data is
                // re-encoded unchanged.
                if (i == signers.Count)
                {
                    c.Add(TimestampSingleSignerInformation(pkcs7Signer, timestampConfiguration));
                }
                else
                {
                    c.Add(pkcs7Signer);
                }
            }

            ret = CmsSignedData.ReplaceSigners(ret, new SignerInformationStore(c));
            return EncodeSignedCms(ret);
        }


        /// <summary>
        /// Adds a timestamp to the single signature defined with its signatureId parameter. Throws a argument exception if the given signatureId is not found in the given pkcs7 file.
        /// </summary>
        /// <param name="signedCms">Instance of a SignedCms in bytes.</param>
        /// <param name="signatureId">Id of the signature which should be timestamped.</param>
        /// <param name="timestampConfiguration">configuration parameter for adding timestamps that contains the timestamp requester instance that will be used to add timestamps to the file.</param>
        /// <returns>A timestamped SignedCms-instance in DER format.</returns>
        public static byte[] TimestampSinglePkcs7Signature(byte[] signedCms, string signatureId, SignatureTimestampConfiguration timestampConfiguration)
        {
            CmsSignedData res = DecryptBytes(signedCms);
            if (timestampConfiguration?.TimestampRequester == null)
            {
                throw new ArgumentNullException("timestampConfiguration");
            }

            var c = new List<SignerInformation>();
            var found = false;
            var signers = res.GetSignerInfos().GetSigners();
            foreach (SignerInformation pkcs7Signer in signers)
            {
                // Only top-level signers can be timestamped here; a matching id on a countersigner
                // is rejected below instead of being silently ignored.
                if (CompareSignatureId(pkcs7Signer, signatureId))
                {
                    c.Add(TimestampSingleSignerInformation(pkcs7Signer, timestampConfiguration));
                    found = true;
                }
                else
                {
                    // Countersignatures are only searched for non-matching signers, so an id
                    // shared by a signer and its countersigner timestamps the signer.
                    foreach (var counterSigner in pkcs7Signer.GetCounterSignatures().GetSigners())
                    {
                        if (CompareSignatureId((SignerInformation)counterSigner, signatureId))
                        {
                            throw new ArgumentException("timestamping only possible on signer, not on countersigner, signature element", "signatureId");
                        }
                    }

                    c.Add(pkcs7Signer);
                }
            }

            // Checked after the loop so that the countersigner check above runs for every signer
            // before the missing-id error is raised.
            if (!found)
            {
                throw new ArgumentException("signatureId given parameter does not exist in given signedCMS", "signatureId");
            }

            res = CmsSignedData.ReplaceSigners(res, new SignerInformationStore(c));
            return EncodeSignedCms(res);
        }

        /// <summary>
        /// Adds one ore more certificates, revocation information to an existing PKCS#7 signature. This is used for LTV.
        /// </summary>
        /// <param name="signedCms">Instance of a SignedCms in DER format.</param>
        /// <param name="certificates">A list of up to 2 certificates which are needed to validate the last existing certificate. The first certificate must directly verify the second, the second one must directly verify the one in the signature. You do not have to include certificates already existing in the signature.</param>
        /// <param name="crls">A list of CRLs which are needed to validate the existing certificates.</param>
        /// <param name="ocspResponses">A list of OCSPResponses which are needed to validate the existing certificates.</param>
        /// <returns>The input-file with the added certificate and revocation informations.</returns>
        /// <remarks>This sadly only works on .NET 2.0 because SignedCms only supports accessing certificates linked in the signature but not adding certificates to the list.</remarks>
        public static byte[] AddLongTimeInformationToPkcs7Signature(
            byte[] signedCms,
            List<X509Certificate2> certificates,
            List<byte[]> crls,
            List<byte[]> ocspResponses)
        {
            CmsSignedData signedData = DecryptBytes(signedCms);

            //restore the original certificates and crls
            var certList = new ArrayList();

            // Existing certificates are copied first so that the replacement store keeps them;
            // ReplaceCertificatesAndCrls replaces the whole set rather than merging.
            var certificateCollection = signedData.GetCertificates("Collection")?.GetMatches(null);
            if (certificateCollection != null)
            {
                foreach (var cert in certificateCollection)
                {
                    certList.Add(cert);
                }
            }

            // Duplicates of existing certificates are skipped, so passing a certificate already in
            // the signature does not add it twice.
            var certStore = AddCertificateListToCertificateStore(certificates, certList);

            var crlList = new ArrayList();
            // Existing CRLs are copied into the same list as the new revocation data because the
            // CRL set is replaced as a whole below.
            var crlSigned = signedData.GetCrls();
            if (crlSigned != null)
            {
                foreach (var crl in crlSigned)
                {
                    crlList.Add(crl);
                }
            }

            if (crls != null && crls.Count > 0)
            {
                var crlParser = new X509CrlParser();
                foreach (var crl in crls)
                {
                    var crlObject = crlParser.ReadCrl(crl);
                    // Each CRL is reparsed and converted to its ASN.1 CertificateList form,
                    // because the revocation set is built from ASN.1 objects, not BouncyCastle CRL
                    // wrappers.
                    crlList.Add(CertificateList.GetInstance(Asn1Object.FromByteArray(crlObject.GetEncoded())));
                }
            }

            if (ocspResponses != null && ocspResponses.Count > 0)
            {
                foreach (var ocspResponse in ocspResponses)
                {
                    // OCSP responses go into the same revocation set as implicit tag [1]
                    // OtherRevocationInfoFormat entries with the id-ri-ocsp-response OID, as CMS
                    // defines for non-CRL revocation data.
                    crlList.Add(new DerTaggedObject(false, 1, new
                            OtherRevocationInfoFormat(CmsObjectIdentifiers.id_ri_ocsp_response, new Asn1InputStream(ocspResponse).ReadObject())));
                }
            }

            // The last argument is null, so attribute certificates present in the input are
            // dropped from the output.
            signedData =
                CmsSignedData.ReplaceCertificatesAndCrls(signedData, certStore,
                    (Asn1Set)CmsUtilities.CreateBerSetFromList(crlList), null);

            return EncodeSignedCms(signedData);
        }

        /// <summary>
        /// Adds a archive timestamp to an existing pkcs7 signature. This is used for LTV.
        /// </summary>
        /// <param name="signedCms">Instance of a SignedCms in DER format.</param>
        /// <param name="signatureId">id of the signature where a archiv timestamp should be added.</param>
        /// <param name="timestampConfiguration"> configuration parameter for adding timestamps that contains technical settings on how the timestamps should be added and the timestamp requester instance that will be used to add timestamps to the file.</param>
        /// <returns>The input-file with the added archive timestamp.</returns>
        public static byte[] AddArchiveTimestampToPkcs7Signature(byte[] signedCms, string signatureId, SignatureTimestampConfiguration timestampConfiguration)
        {
            // The configuration is checked before parsing, unlike the other entry points, so a
            // null configuration is reported even when the bytes are not SignedCms.
            if (timestampConfiguration?.TimestampRequester == null)
            {
                throw new ArgumentNullException("timestampConfiguration");
            }

            var signedData = DecryptBytes(signedCms);
            // A countersigner id resolves to its parent signer, so the archive timestamp is added
            // at the top-level signer.
            var signer = FindSignerInformation(signedData, signatureId);
            if (signer != null)
            {
                return new SignatureTimestamper(signedData).AddSignatureTimestamp(signer, timestampConfiguration);
            }

            throw new ArgumentException("signatureId corresponds to no existing signature in the signed cms", "signatureId");
        }
        #endregion

        #region protected methods
        /// <summary>
        /// Encodes a PDF-Document (or any other input given) into a PKCS#7 blob. The identifying properties of the certificate used for the signature are contained in the encoded blob.
        /// </summary>
        /// <param name="certificate">Instance of a X509Certificate2 containing the certificate which was used for signing. Used to identify the certificate which was used for signing.</param>
        /// <param name="signingCertificate">Instance of a X509Certificate2 containing the certificate which must be added to the PKCS#7 blob.</param>
        /// <param name="asymetricAlgorithm">Instance of the AsymetricAlgorithm from System.Security.Cryptography. Contains the AsymetricAlgorithm (e.g. RSA, DSA) which is used for signing. Usually this is the .PrivateKey attribute of a X509Certificate2-object.</param>
        /// <param name="data">Instance of the CmsProcessable from Org.Bouncycastle.Pkcs. Previously created by using System.IO.File.ReadAllBytes. Contains the bytes which should be signed and transformed into the PKCS#7 blob.</param>
        /// <param name="ocspResponses">OCSP responses for the signature.</param>
        /// <param name="crlData">CRL data for the signature.</param>
        /// <param name="localTime">The local time for an optional signing time.</param>
        /// <param name="configuration">All configuration parameters.</param>
        /// <returns>PKCS#7 blob as Signature information including the DateTime and number of written bytes.</returns>
        /// <remarks>Currently LTV is non-functional in .Net because of limitations in .Net where no functions exists to build PKCS#7 blobs. These must be muk together manually and are not instantly parseable by .Net functions.</remarks>
        public SignatureInfo SignPkcs7(X509Certificate2 certificate,
                                       X509Certificate2 signingCertificate,
                                       AsymmetricAlgorithm asymetricAlgorithm,
                                       CmsProcessable data,
                                       List<byte[]> ocspResponses,
                                       List<byte[]> crlData,
                                       DateTime? localTime,
                                       Pkcs7Configuration configuration)
        {
            var cert = Org.BouncyCastle.Security.DotNetUtilities.FromX509Certificate(certificate);

            // Only RSACryptoServiceProvider and DSACryptoServiceProvider set the algorithm; other
            // key types leave SignatureAlgorithm unchanged and GetPrivateKey then throws.
            var parameters = asymetricAlgorithm as RSACryptoServiceProvider;
            if (parameters != null)
            {
                if (configuration.EnableRsaPss)
                {
                    // The hash name is joined with withRSAandMGF1 to select RSA-PSS, e.g. SHA256
                    // gives SHA256withRSAandMGF1.
                    this.SignatureAlgorithm = string.Concat(MapSignatureAlgorithms(configuration.HashAlgorithm), "withRSAandMGF1");
                }
                else
                {
                    this.SignatureAlgorithm = MapSignatureAlgorithms(configuration.HashAlgorithm);
                    this.SignatureAlgorithm += "withRSA";
                }
            }
            else if (asymetricAlgorithm is DSACryptoServiceProvider)
            {
                // DSA keys always sign with SHA-1 here, whatever hash the configuration names.
                this.SignatureAlgorithm = "SHA1withDSA";
            }

            var ake = GetPrivateKey(asymetricAlgorithm);
            var signedData = Sign(cert, ake, data, this.GetSignedAttributes(ocspResponses, crlData, localTime, signingCertificate), configuration);

            var encodedSignature = signedData.GetEncoded();

            var ret = new SignatureInfo();
            // With OnlyCalculateBytes only the bytes are filled; TimeOfSigning and
            // NumberOfBytesWritten keep their defaults.
            if (configuration.OnlyCalculateBytes)
            {
                ret.SignatureBytes = encodedSignature;
            }
            else
            {
                var fileStream = new MemoryStream(encodedSignature);
                ret.TimeOfSigning = DateTime.Now;
                ret.SignatureBytes = encodedSignature;
                // The length equals encodedSignature.Length, as the stream wraps exactly that
                // array.
                ret.NumberOfBytesWritten = (int)fileStream.Length;
            }

            return ret;
        }
        #endregion

        #region static methods

        internal static SignerInformation FindSignerInformation(CmsSignedData signedData, string signatureId)
        {
            foreach (SignerInformation signerInformation in signedData.GetSignerInfos().GetSigners())
            {
                if (CompareSignatureId(signerInformation, signatureId))
                {
                    return signerInformation;
                }

                // A countersigner match returns the parent signer, not the countersigner itself.
                foreach (var sig in signerInformation.GetCounterSignatures().GetSigners())
                {
                    if (CompareSignatureId((SignerInformation)sig, signatureId))
                    {
                        return signerInformation;
                    }
                }
            }

            return null;
        }

        private static bool CompareSignatureId(SignerInformation si, string signatureId)
        {
            // Ids are compared ignoring case under the current culture, so the match can depend on
            // the culture of the calling thread.
            return Pkcs7Verifier.GetSignatureId(si).Equals(signatureId, StringComparison.CurrentCultureIgnoreCase);
        }

        private static CmsSignedData DecryptBytes(byte[] signedCms)
        {
            CmsSignedData res = null;
            if (signedCms == null)
            {
                throw new ArgumentNullException("signedCms");
            }

            try
            {
                // Any parse failure, including an unexpected content type, is mapped to
                // ArgumentException; the original exception is not kept as inner exception.
                res = new CmsSignedData(signedCms);
            }
            catch (Exception)
            {
                throw new ArgumentException("Given parameter signedCms is not SignedCMS");
            }

            return res;
        }

        internal static byte[] GetSignedContentBytes(CmsSignedData signedData)
        {
            byte[] originalData = null;
            // Detached signatures have no signed content, and then null is returned, not an empty
            // array.
            if (signedData.SignedContent != null)
            {
                using (var ms = new MemoryStream())
                {
                    signedData.SignedContent.Write(ms);
                    ms.Flush();
                    originalData = ms.ToArray();
                }
            }

            return originalData;
        }

        /// <summary>
        /// Helper method to add a list of certificates to a X509CollectionStore.
        /// </summary>
        /// <param name="certificateList">List of X509Certificate2 instances</param>
        /// <param name="certList">Existing non-generic certificate list.</param>
        /// <returns>X509CollectionStore containing the old and new certificates.</returns>
        protected static IX509Store AddCertificateListToCertificateStore(
            List<X509Certificate2> certificateList, IList certList)
        {
            if (certificateList != null)
            {
                foreach (var cert in certificateList)
                {
                    if (cert == null)
                    {
                        continue;
                    }

                    var bouncyCert = DotNetUtilities.FromX509Certificate(cert);
                    // Contains relies on the certificate's equality, which compares encodings, so
                    // the same certificate from two sources is added once.
                    if (certList.Contains(bouncyCert))
                    {
                        continue;
                    }

                    certList.Add(bouncyCert);
                }
            }

            // The store type string selects a collection store built over certList, which also
            // holds the caller's existing certificates.
            return X509StoreFactory.Create("Certificate/Collection",
                                                                             new X509CollectionStoreParameters(certList));
        }

        /// <summary>
        /// Helper method to timestamp a single SignerInformation.
        /// </summary>
        /// <param name="signer">SignerInformation for one single signer.</param>
        /// <param name="timestampConfiguration">configuration parameter for adding timestamps that contains technical settings on how the timestamps should be added and the timestamp requester instance that will be used to add timestamps to the file.</param>
        /// <returns>New timestamped signerInformation.</returns>
        protected static SignerInformation TimestampSingleSignerInformation(SignerInformation signer,
            SignatureTimestampConfiguration timestampConfiguration)
        {
            if (timestampConfiguration?.TimestampRequester == null)
            {
                throw new ArgumentNullException("timestampConfiguration");
            }

            byte[] hashValue;
            // The timestamp imprint is a hash over the signature value alone, not the signed
            // content: e.g. with Sha256 a 256-byte RSA signature becomes a 32-byte imprint sent to
            // the requester.
            var digest = DigestUtilities.GetDigest(new DerObjectIdentifier(MapSignatureAlgorithms(timestampConfiguration.HashAlgorithm)));
            if (digest == null)
            {
                throw new ArgumentException("hashAlgorithm");
            }

            // GetSignature returns the raw signature octets of this signer, so the timestamp binds
            // to this one signer and not to its countersigners or siblings.
            hashValue = signer.GetSignature();
            digest.BlockUpdate(hashValue, 0, hashValue.Length);
            hashValue = DigestUtilities.DoFinal(digest);
            Asn1EncodableVector atsiVect;
            var unsignedAttributes = signer.UnsignedAttributes;

            // The requester result is cast to ExternalTimestampResponse; any other response type
            // makes this cast throw InvalidCastException before any attribute is built.
            var response =
                TimeStampResp.GetInstance(
                    new Asn1InputStream(((ExternalTimestampResponse)
                        timestampConfiguration.TimestampRequester.GetTimeStamp(hashValue,
                            MapSignatureAlgorithms(timestampConfiguration.HashAlgorithm))).
                        Asn1TimeStampResponse).ReadObject());
            // The token is stored as the signature-time-stamp unsigned attribute; unsigned
            // attributes are outside the signature, so adding it leaves the existing signature
            // value valid.
            var newAttribute = new Org.BouncyCastle.Asn1.Cms.Attribute(PkcsObjectIdentifiers.IdAASignatureTimeStampToken,
                new DerSet(response.TimeStampToken));
            atsiVect = null;
            // Existing unsigned attributes are kept and the new token is appended, so calling this
            // twice yields two timestamp attributes rather than replacing the first.
            if (unsignedAttributes != null)
            {
                atsiVect = unsignedAttributes.ToAsn1EncodableVector();
                atsiVect?.Add(newAttribute);
            }

            // Reached when the signer had no unsigned attributes at all; the new table then holds
            // only the timestamp.
            if (atsiVect == null)
            {
                atsiVect = new Asn1EncodableVector(newAttribute);
            }

            var auth = new AttributeTable(atsiVect);
            // ReplaceUnsignedAttributes returns a new SignerInformation; the caller must put it
            // back into the signer store, as the input instance is not changed.
            return SignerInformation.ReplaceUnsignedAttributes(signer, auth);
        }

        /// <summary>
        /// Helper method which parses the configuration parameters given by the user and reads in the certificates into a X509Certificate2.
        /// </summary>
        /// <param name="rootTag">Store type which is appended to the name of the certificate store.</param>
        /// <param name="cert">Instance of a X509Certificate2 containing the certificate which must be added to the PKCS#7 blob.</param>
        /// <param name="rootCertificateChain">List of X509Certificate2 containing all certificates up to the certificate chain which should be added to the PKCS#7 blob.</param>
        /// <returns>X509CollectionStore which contains all certificates for adding to the signature.</returns>
        private static IX509Store AppendCertificateChain(string rootTag,
                                                        X509Certificate cert,
                                                        List<X509Certificate2> rootCertificateChain)
        {
            // The signer certificate is always the first entry, followed by the chain in the given
            // order; chain entries are not checked for duplicates.
            var certList = new List<X509Certificate> { cert };

            if (rootCertificateChain != null)
            {
                foreach (var element in rootCertificateChain)
                {
                    var bouncyCert = DotNetUtilities.FromX509Certificate(element);
                    certList.Add(bouncyCert);
                }
            }

            try
            {
                return X509StoreFactory.Create("Certificate/" + rootTag, new X509CollectionStoreParameters(certList));
            }
            catch (ArgumentException aex)
            {
                // Store setup errors are wrapped as CmsException so callers of Sign see one
                // exception type for CMS building problems.
                throw new CmsException("can't setup the CertStore", aex);
            }
        }

        /// <summary>
        /// Encodes a full SignedData object to a byte array
        /// </summary>
        /// <param name="signedData">signed data to encode</param>
        /// <returns>byte array of CmsSignedData</returns>
        public static byte[] EncodeSignedCms(CmsSignedData signedData)
        {
            // The encoding is reparsed and re-emitted in DER so the output is definite-length DER
            // even when BouncyCastle produced BER.
            return ((Asn1Sequence)Asn1Object.FromByteArray(signedData.GetEncoded())).GetDerEncoded();
        }

        /// <summary>
        /// Wraps all items in one SEQUENCE under an explicit context tag; tag 0 holds CRLs and tag
        /// 1 OCSP responses in the revocation attribute below.
        /// </summary>
        private static void AddArrayToVector(IList vector, List<byte[]> array, int tagNo)
        {
            var list = new List<Asn1Encodable>();

            foreach (var t in array)
            {
                // Each entry must already be DER-encoded ASN.1; malformed bytes throw here.
                list.Add(Asn1Object.FromByteArray(t));
            }

            var sequence = new DerSequence(list.ToArray());
            var taggedObject = new DerTaggedObject(tagNo, sequence);
            vector.Add(taggedObject);
        }

        /// <summary>
        /// return an AttributeTable which contains the original attributes and the new ones defined here. It is stored in the unauthenticated attributes.
        /// </summary>
        /// <param name="ocspResponses">ocspResponses for which to create attribute values.</param>
        /// <param name="crlData">crls for which to create attribute values.</param>
        /// <param name="localTime">local time for which to create value.</param>
        /// <param name="signingCertificate">signingcertificate which to check for adding to the signed attributes.</param>
        /// <returns>AttributeTable containing all attribtues given as input.</returns>
        public static AttributeTable GetSignedAttributeTable(
            List<byte[]> ocspResponses,
            List<byte[]> crlData,
            DateTime? localTime,
            X509Certificate2 signingCertificate)
        {
            var vector = new ArrayList();

            // adding revocation information
            // RFC 3126 §4.4.1: If any of the certificates or non-CRL revocation value objects in that PKIData are not already included or referenced by other property of the ES-C time-stamp and its corresponding ES with Complete Validation Data, then the CompleteCertificateRefs and the CompleteRevocationRefs attributes must also be included.
            // RFC 3126 §5.4.2: One of the established methods is to add a signed version of the CRLs (with the same scope as the CAdES-C-form time-stamp token) to the unauthenticated attributes.
            if (crlData != null)
            {
                if (crlData.Count > 0)
                {
                    // Empty lists are skipped so that no empty tagged sequence is written.
                    AddArrayToVector(vector, crlData, 0);
                }
            }

            if (ocspResponses != null)
            {
                if (ocspResponses.Count > 0)
                {
                    AddArrayToVector(vector, ocspResponses, 1);
                }
            }

            Asn1EncodableVector revocation;

            // at least one attribute is set, combine it together
            if (vector.Count > 0)
            {
                var contentVect = Asn1EncodableVector.FromEnumerable(vector);
                // CRLs and OCSP responses are combined into one Adobe revocation-information
                // attribute whose value is a single SEQUENCE of the tagged entries, e.g. [0]{crls}
                // then [1]{ocsps}.
                var attr = new Org.BouncyCastle.Asn1.Cms.Attribute(new DerObjectIdentifier(ADOBE_REVOCATION_INFORMATION), new DerSet(new DerSequence(contentVect)));
                revocation = new Asn1EncodableVector(attr);
            }
            else
            {
                // An empty vector is still created so that signing time and signing certificate
                // can be appended even without revocation data.
                revocation = new Asn1EncodableVector(new Asn1Encodable[]
                {
                });
            }

            // adding the signing time, if required
            if (localTime.HasValue)
            {
                // Time chooses UTCTime or GeneralizedTime from the year, so the encoding of the
                // signing time depends on the date given.
                var time = new Org.BouncyCastle.Asn1.Cms.Time(localTime.Value);
                var attr = new Org.BouncyCastle.Asn1.Cms.Attribute(CmsAttributes.SigningTime, new DerSet(time));
                revocation.Add(attr);
            }

            if (signingCertificate != null)
            {
                // construct the ESSCertIDv2 object
                var cert = DotNetUtilities.FromX509Certificate(signingCertificate);

                // create a signingcertificatev2 object containing the ESSCertID
                byte[] sha256 = (new SHA256Managed()).ComputeHash(signingCertificate.RawData);
                // IssuerSerial ties the hash to the issuer name and serial number so the
                // certificate can be identified without the hash alone.
                IssuerSerial isuerandserial = new IssuerSerial(new GeneralNames(new GeneralName(cert.IssuerDN)), new DerInteger(cert.SerialNumber));
                EssCertIDv2 essobj = new EssCertIDv2(new AlgorithmIdentifier(new DerObjectIdentifier(quateza.Sdk.CryptoUtilities.Digests.Digest.MapDigestAlgorithmToOid(quateza.Sdk.CryptoUtilities.Digests.Digest.DigestAlgorithms.Sha256))), sha256, isuerandserial);
                SigningCertificateV2 scv2 = new SigningCertificateV2(new EssCertIDv2[] { essobj });

                // wrap the signingcertificatev2 in an org.bouncycastle.asn1.cms.attribute
                var cert_attr = new Org.BouncyCastle.Asn1.Cms.Attribute(SigningCertificateV2, new DerSet(scv2));
                revocation.Add(cert_attr);
            }
            // The returned table may be empty when no input was given; the generator then adds
            // only its default attributes.
            return new AttributeTable(revocation);
        }

        /// <summary>
        /// Helper method which returns an attribute table which contains the original attributes and the new ones defined here. To prevent LTV failure failure the attributes of a new SignedCms object have to equal attributes in the original pkcs#7 object.
        /// </summary>
        /// <param name="ocspResponses">ocspResponses for which to create attribute values.</param>
        /// <param name="crlData">crls for which to create attribute values.</param>
        /// <param name="localTime">local time for which to create value.</param>
        /// <param name="signingCertificate">signingcertificate which to check for adding to the signed attributes.</param>
        /// <returns>DefaultSignedAttributeTableGenerator containing all attribtues given as input.</returns>
        protected DefaultSignedAttributeTableGenerator GetSignedAttributes(
                    List<byte[]> ocspResponses,
                    List<byte[]> crlData,
                    DateTime? localTime,
                    X509Certificate2 signingCertificate)
        {
            // DefaultSignedAttributeTableGenerator adds the content type, message digest and,
            // unless already present, a signing time to these attributes.
            var gen = new DefaultSignedAttributeTableGenerator(GetSignedAttributeTable(ocspResponses, crlData, localTime, signingCertificate));
            return gen;
        }

        /// <summary>
        /// Get the AsymmetricCipherKeyPair from the AsymetricAlgorithm (e.g. RSA)-privateKey.
        /// </summary>
        /// <param name="privateKey">Instance of the AsymetricAlgorithm. Usually this is the 'PrivateKey'-attribute of the X509Certificate2.</param>
        /// <returns>Private key as AsymmetricCipherKeyPair</returns>
        protected static AsymmetricCipherKeyPair GetPrivateKey(AsymmetricAlgorithm privateKey)
        {
            var parameters = privateKey as DSACryptoServiceProvider;
            if (parameters != null)
            {
                // ExportParameters(true) needs an exportable private key; non-exportable keys
                // throw CryptographicException here.
                return ConvertDsaParameters(parameters.ExportParameters(true));
            }

            var provider = privateKey as RSACryptoServiceProvider;
            if (provider != null)
            {
                return ConvertRsaParameters(provider.ExportParameters(true));
            }

            throw new ArgumentException("The signing certificate uses an unknown cryptographic service provider (only RSA and DSA are supported).", "privateKey");
        }

        /// <summary>
        /// Helper class to translate the SignatureAlgorithms between the quateza format and the algorithms which are available in BouncyCastle.
        /// </summary>
        /// <param name="s">Instance of the quateza dll in accordance to RM-option1/cryptoutilities.</param>
        /// <returns>Name of the signature algorithm as used by BouncyCastle.</returns>
        /// <remarks>Sa does not work. Currently the quateza library uses a string ('Sa') following the name the signature algorithms are encoded in our xaxes files. The default .Net cryptography libraries and the Bouncycastle implementation does not support this algorithm.</remarks>
        protected static string MapSignatureAlgorithms(quateza.Sdk.CryptoUtilities.Digests.Digest.DigestAlgorithms s)
        {
            // Md2 and Md4 return plain names, while other cases return the OID strings from
            // CmsSignedGenerator; callers that build a DerObjectIdentifier from the result fail
            // for those two names.
            switch (s)
            {
                case quateza.Sdk.CryptoUtilities.Digests.Digest.DigestAlgorithms.Md2:
                    return "MD2";
                case quateza.Sdk.CryptoUtilities.Digests.Digest.DigestAlgorithms.Md4:
                    return "MD4";
                case quateza.Sdk.CryptoUtilities.Digests.Digest.DigestAlgorithms.Md5:
                    return CmsSignedGenerator.DigestMD5;
                case quateza.Sdk.CryptoUtilities.Digests.Digest.DigestAlgorithms.RipeMd160:
                    return CmsSignedGenerator.DigestRipeMD160;
                case quateza.Sdk.CryptoUtilities.Digests.Digest.DigestAlgorithms.Sha1:
                    return CmsSignedGenerator.DigestSha1;
                case quateza.Sdk.CryptoUtilities.Digests.Digest.DigestAlgorithms.Sha224:
                    return CmsSignedGenerator.DigestSha224;
                case quateza.Sdk.CryptoUtilities.Digests.Digest.DigestAlgorithms.Sha256:
                    return CmsSignedGenerator.DigestSha256;
                case quateza.Sdk.CryptoUtilities.Digests.Digest.DigestAlgorithms.Sha384:
                    return CmsSignedGenerator.DigestSha384;
                case quateza.Sdk.CryptoUtilities.Digests.Digest.DigestAlgorithms.Sha512:
                    return CmsSignedGenerator.DigestSha512;
            }

            // Any algorithm not listed, such as the one named in the remarks, ends here.
            throw new ArgumentOutOfRangeException("s");
        }

        /// <summary>
        /// Signs a PDF file (by producing a PKCS#7 blob) using the bouncycastle library.
        /// </summary>
        /// <param name="cert">Instance of a X509Certificate containing the certificate of the signer (not a chain!). Used to identify the signer.</param>
        /// <param name="ake">Key which should be used for signing.</param>
        /// <param name="data">Instance of the CmsProcessable from Org.Bouncycastle.Pkcs. Previously created by using System.IO.File.ReadAllBytes. Contains the bytes which should be signed and transformed into the PKCS#7 blob.</param>
        /// <param name="signedAttributes">Any 'Attributes' which should be added to the signature. So far only LTV data is included here.</param>
        /// <param name="configuration">Instance of the Pkcs7Configuration class.</param>
        /// <returns>CmsSignedData containing all identifying informations as well as the document signhash (depending on if it was encoded with [...].Detached = true).</returns>
        protected static CmsSignedData Sign(X509Certificate cert, AsymmetricCipherKeyPair ake, CmsProcessable data, DefaultSignedAttributeTableGenerator signedAttributes, Pkcs7Configuration configuration)
        {
            // For Adobe signatures the generator leaves out the signing time, since that time is
            // carried elsewhere.
            var signer = new CMSSignedHashGenerator
            {
                RemoveSigningTime = configuration.AdobeSignature
            };

            // add revocation data for Non-LTV only, LTV has to be added as signed or unsigned attribute instead
            if (!configuration.AdobeSignature)
            {
                // Revocation data enters the CMS revocation sets only for non-Adobe signatures;
                // for Adobe the caller passes it as the signed attribute built above.
                if (configuration.CrlData != null || configuration.OcspResponses != null)
                {
                    if (configuration.CrlData != null && configuration.CrlData.Count > 0)
                    {
                        var crlList = new ArrayList();
                        var crlParser = new X509CrlParser();
                        foreach (var crl in configuration.CrlData)
                        {
                            crlList.Add(crlParser.ReadCrl(crl));
                        }

                        var crls = X509StoreFactory.Create(
                            "CRL/Collection",
                            new X509CollectionStoreParameters(crlList));
                        signer.AddCrls(crls);
                    }

                    if (configuration.OcspResponses != null && configuration.OcspResponses.Count > 0)
                    {
                        foreach (var ocspResponse in configuration.OcspResponses)
                        {
                            signer.AddOtherRevocationInfo(
                                CmsObjectIdentifiers.id_ri_ocsp_response,
                                new Asn1InputStream(ocspResponse).ReadObject());
                        }
                    }
                }
            }

            var bouncyHash = MapSignatureAlgorithms(configuration.HashAlgorithm);

            if (signedAttributes != null)
            {
                // The attribute generator is used as signed attributes and no unsigned attribute
                // generator is given.
                signer.AddSigner(ake.Private, cert, bouncyHash, signedAttributes, null);
            }
            else
            {
                signer.AddSigner(ake.Private, cert, bouncyHash);
            }

            signer.AddCertificates(AppendCertificateChain("Collection", cert, configuration.RootCertificateChain));

            // Detached false encapsulates the content; Detached true signs it but leaves it out of
            // the output.
            return signer.Generate(data, !configuration.Detached);
        }
        #endregion

        #region private static methods
        private static AsymmetricCipherKeyPair ConvertDsaParameters(DSAParameters tmpDsa)
        {
            // Validation parameters are only attached when the key export provided a seed.
            DsaValidationParameters validationParameters = tmpDsa.Seed != null ?
                new DsaValidationParameters(tmpDsa.Seed, tmpDsa.Counter) : null;
            // The sign value 1 makes each big-endian byte array read as a positive number even
            // when its top bit is set, e.g. 0x80 becomes 128 rather than -128.
            var dsaParameters = new DsaParameters(new BigInteger(1, tmpDsa.P),
                                                 new BigInteger(1, tmpDsa.Q),
                                                 new BigInteger(1, tmpDsa.G),
                                                 validationParameters);
            var pub = new DsaPublicKeyParameters(new BigInteger(1, tmpDsa.Y),
                                                dsaParameters);
            var pri = new DsaPrivateKeyParameters(new BigInteger(1, tmpDsa.X),
                                                 dsaParameters);
            return new AsymmetricCipherKeyPair(pub, pri);
        }

        private static AsymmetricCipherKeyPair ConvertRsaParameters(RSAParameters rp)
        {
            var modulus = new BigInteger(1, rp.Modulus);
            var pubExp = new BigInteger(1, rp.Exponent);
            // The private part uses the CRT form, so P, Q, DP, DQ and InverseQ must all be present
            // in the exported parameters.
            var pub = new RsaKeyParameters(false, modulus, pubExp);
            var pri = new RsaPrivateCrtKeyParameters(
                                                modulus,
                                                pubExp,
                                                new BigInteger(1, rp.D),
                                                new BigInteger(1, rp.P),
                                                new BigInteger(1, rp.Q),
                                                new BigInteger(1, rp.DP),
                                                new BigInteger(1, rp.DQ),
                                                new BigInteger(1, rp.InverseQ));
            return new AsymmetricCipherKeyPair(pub, pri);
        }
        #endregion
    }
}
