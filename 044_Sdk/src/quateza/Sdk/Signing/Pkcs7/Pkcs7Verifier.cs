using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Cms;
using Org.BouncyCastle.Asn1.Pkcs;
using Org.BouncyCastle.Cms;
using Org.BouncyCastle.Ocsp;
using Org.BouncyCastle.Tsp;
using Org.BouncyCastle.Utilities.Collections;
using Org.BouncyCastle.X509;
using quateza.Sdk.Certificate;
using quateza.Sdk.Crypto.Utilities.Digests;
using quateza.Sdk.Signing.Common.Verification;
using quateza.Sdk.Signing.Common.Verification.Timestamp;
using DerObjectIdentifier = Org.BouncyCastle.Asn1.DerObjectIdentifier;
using X509Certificate = Org.BouncyCastle.X509.X509Certificate;
using ContentInfo = Org.BouncyCastle.Asn1.Cms.ContentInfo;
using quateza.Sdk.Signing.Certificates;
using quateza.Sdk.Signing.Common.Timestamping;

namespace quateza.Sdk.Signing.Pkcs7
{
    /// <summary>
    /// The Pkcs7Verifier class provides methods to verify signatures in PKCS#7/CMS format.
    /// </summary>
    public class Pkcs7Verifier
    {
        /// <summary>
        /// This Verification method expects that the content data is encapsulated in the signed cms and therefore is significantly
        /// slower than the detached verification method.
        /// Backwards compatible.
        /// </summary>
        /// <param name="encodedSignedCms"></param>
        /// <returns>Verification result about encapsulated data and all signatures included in the given signed cms</returns>
        public static Pkcs7VerificationResult VerifyAttachedData(byte[] encodedSignedCms)
        {
            if (encodedSignedCms == null)
            {
                throw new ArgumentNullException("encodedSignedCms");
            }

            //Parse the encoded cms into a pkcs7 crypto-object
            CmsSignedData signedCms;
            try
            {
                signedCms = CreateCmsSignedData(encodedSignedCms, null);
            }
            catch (Exception e)
            {
                throw new CryptographicException("Failed to parse CMS!", e);
            }

            // For attached data, the original data is the content encapsulated in the CMS.
            var result = new Pkcs7VerificationResult {
                IsDetached = false,
                OriginalData = IPkcs7Signer.GetSignedContentBytes(signedCms)
            };

            var returnResult = ValidateCmsSignedData(signedCms, result);

            return returnResult;
        }

        private static CmsSignedData CreateCmsSignedData(byte[] s, byte[] data)
        {
            CmsSignedData cms;
            // The stream is read-only; the CMS object holds the parsed structure, not the stream.
            using (MemoryStream ms = new MemoryStream(s, false))
            {
                // With detached content the bytes are supplied separately. Otherwise the content
                // must be encapsulated in the CMS itself.
                if (data != null)
                {
                    cms = new CmsSignedData(new CmsProcessableByteArray(data), ContentInfo.GetInstance(Asn1Object.FromStream(ms)));
                }
                else
                {
                    cms = new CmsSignedData(ContentInfo.GetInstance(Asn1Object.FromStream(ms)));
                }
            }

            return cms;
        }

        /// <summary>
        /// Verifies a signature in cms (CMS SignedData) detached-format.
        /// This verification method is significantly faster than the attached method.
        /// Backwards compatible.
        /// </summary>
        /// <param name="encodedSignedCms">The byte[] containing the cms signature</param>
        /// <param name="content">The byte[] of the document content (i.e. the document that was signed)</param>
        /// <returns>Verification result about the verification of the given signature</returns>
        public static Pkcs7VerificationResult VerifyDetachedData(byte[] encodedSignedCms, byte[] content)
        {
            if (encodedSignedCms == null)
            {
                throw new ArgumentNullException("encodedSignedCms");
            }
            if (content == null)
            {
                throw new ArgumentNullException("content");
            }

            //Parse the encoded cms into a pkcs7 crypto-object
            CmsSignedData signedCms;
            try
            {
                signedCms = CreateCmsSignedData(encodedSignedCms, content);
            }
            catch (Exception e)
            {
                throw new CryptographicException("Failed to parse CMS!", e);
            }

            // For detached data, the caller's bytes are kept as the original data, and the CMS is
            // built around them.
            var result = new Pkcs7VerificationResult {
                IsDetached = true,
                OriginalData = content
            };

            var returnResult = ValidateCmsSignedData(signedCms, result);

            return returnResult;
        }

        /// <summary>
        /// Checks whether the given data on input is signed with pkcs7.
        /// </summary>
        /// <param name="data">The given data.</param>
        /// <returns>True, if it is signed with pkcs7, otherwise false.</returns>
        public static bool IsSignedWithPkcs7(byte[] data)
        {
            // Only parsing is tried, with no content and no signature check. Any exception,
            // including a null input, yields false.
            try
            {
                CreateCmsSignedData(data, null);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Walks through the encapsulation of multiple cms data objects until we reach the innermost encapsulated cms data object.
        /// 
        /// </summary>
        /// <param name="cms">The original cms data object.</param>
        /// <returns>The innermost encapsulated cms data object, can be an empty cms data object.</returns>
        public static byte[] ExtractInnermostSignedData(byte[] cms)
        {
            // Each layer's content is parsed again as CMS until it fails to parse or holds no
            // content. The last successfully parsed bytes are returned, and input that is not CMS
            // is returned unchanged.
            byte[] innerCms;
            try
            {
                innerCms = IPkcs7Signer.GetSignedContentBytes(new CmsSignedData(cms));
                if(innerCms != null)
                {
                    return ExtractInnermostSignedData(innerCms);
                }
                else
                {
                    //There is no content object inside the received object, so we stop here
                    return cms;
                }
            }
            catch
            {
                return cms;
            }
        }
        
        private static Pkcs7VerificationResult ValidateCmsSignedData(CmsSignedData cms, Pkcs7VerificationResult result)
        {
            try
            {
                IStore<X509Certificate> certificatesInSignature = cms.GetCertificates();

                var bcCertificates = new TimestampCertificateCollector(cms).CollectAllCertificates();

                // Certificates from the CMS and from its timestamps are converted once. They serve
                // as the pool for building every signer's root chain.
                var certificates = bcCertificates.Select(bc => new X509Certificate2(bc.GetEncoded())).ToList();

                foreach (var currentSigner in cms.GetSignerInfos().GetSigners())
                {
                    //for all signers, which are not countersignatures on another signer:
                    //add the signature to our result.
                    //This may trigger further validations for timestamps and countersignatures.
                    ValidatSignerInformation(result, currentSigner, certificatesInSignature, certificates, null);
                }

                AddRevocationInformationFromStoreToResult(cms, result, certificates);
            }
            catch (Exception e)
            {
                // Any failure during validation, including a missing signer certificate, is
                // reported as the same parse error.
                throw new CryptographicException("Failed to parse CMS!", e);
            }
            return result;
        }

        internal static string ComputeSignatureId(SignerInformation signerInformation)
        {
            return ComputeSha256Hex(signerInformation.GetSignature());
        }

        internal static string ComputeSha256Hex(byte[] signatureValue)
        {
            SHA256 mySHA256 = SHA256.Create();
            // Hex pairs are joined by hyphens. Ids compared against this value must use the same
            // format.
            return BitConverter.ToString(mySHA256.ComputeHash(signatureValue));
        }

        private static void ValidatSignerInformation(Pkcs7VerificationResult result, SignerInformation signerInformation, IStore<X509Certificate> certificatesInSignature, List<X509Certificate2> allExtractedCertificates, string parentSignatureId)
        {
            // Any certificate in the store is enough to pass this check. The lookup by SignerID
            // below throws if the signer's own certificate is missing.
            if (certificatesInSignature.EnumerateMatches(null).Count() < 1)
            {
                //this should never happen, because we should always have the cert included in the signed cms
                throw new CryptographicException("No certificates found in CMS!");
            }


            //find the signing certificate
            var signingCertificate = certificatesInSignature.EnumerateMatches(signerInformation.SignerID).First();
            signingCertificate = GetSigningCertAndVerifyCms(signerInformation, signingCertificate,
                                                                          out bool integrityValid,
                                                                          out string encryptionAlgorithmDigest);

            var verificationResult = new Pkcs7SignatureVerificationResult(
                integrityValid ? SignatureIntegrity.Valid : SignatureIntegrity.Invalid,
                new CertificateValidationResult(),
                new ValidateTimeResult(),
                encryptionAlgorithmDigest,
                signerInformation.DigestAlgOid)
            {
                SigningCertificateInformation =
                {
                    ValidatedCertificate = CertificateHelper.ParseCertificate(signingCertificate.GetEncoded())
                },
                Id = ComputeSignatureId(signerInformation),
                CounterSignatureForId = parentSignatureId,
            };

            verificationResult.SigningCertificateInformation.RootCertificateChain =
                new CertificateHelper(verificationResult.SigningCertificateInformation.ValidatedCertificate).FindRelevantRoots(allExtractedCertificates);

            verificationResult.TimeTrustState = GetTimestampInformation(signerInformation);

            var attributeTable = signerInformation.SignedAttributes;
            if (attributeTable != null)
            {
                // The signing time from the signed attributes is used only when no signature
                // timestamp was found, so a timestamp always takes precedence.
                if (verificationResult.TimeTrustState.TimestampInformation == null)
                {
                    //verify ESS SigningTime
                    verificationResult.TimeTrustState.ValidatedTimeInUtc = FindSingingTimeAndVerifyToken(attributeTable);
                }

                //we want to save storedrevocationinfo in documents even if the trust of the cert can't be verified later
                //especially stored CRls may become compromised later, because of keyCompromise
                verificationResult.SigningCertificateInformation.RevocationInformationStoredInDocument =
                        FindAndValidateRevocationInformationOtherRevInfo(attributeTable);
            }
            result.Add(verificationResult);

            // Countersignatures are walked recursively after the parent is added. Parents
            // therefore come before their countersignatures in the result, and each
            // countersignature records the parent's Id.
            foreach (SignerInformation countersignature in signerInformation.GetCounterSignatures().GetSigners())
            {
                ValidatSignerInformation(result, countersignature, certificatesInSignature, allExtractedCertificates, verificationResult.Id);
            }
        }

        private static void AddRevocationInformationFromStoreToResult(CmsSignedData cms,
                                                                      Pkcs7VerificationResult result,
                                                                      List<X509Certificate2> allExtractedCertificates)
        {
            try
            {
                var ltvInformation = new LongTermValidationInformation { Certificates = allExtractedCertificates };
                var storedCrls = new List<byte[]>();
                IStore<X509Crl> allCrls = cms.GetCrls();
                if (allCrls != null)
                {
                    foreach (X509Crl crlObject in allCrls.EnumerateMatches(null))
                    {
                        byte[] crlEncoded = crlObject.GetEncoded();
                        storedCrls.Add(crlEncoded);
                    }
                }
                IStore<Asn1Encodable> otherRevocationInfoFormats = cms.GetOtherRevInfos(CmsObjectIdentifiers.id_ri_ocsp_response);
                if (otherRevocationInfoFormats != null)
                {
                    foreach (Asn1Encodable revocationInfoContent in otherRevocationInfoFormats.EnumerateMatches(null))
                    {
                        // Each store entry is wrapped again with the OCSP response format OID
                        // before encoding. The bytes added here are the encoding of that wrapper,
                        // not the bare content, and they go into the same list as the CRLs.
                        var ori = new OtherRevocationInfoFormat(
                                    CmsObjectIdentifiers.id_ri_ocsp_response,
                                    revocationInfoContent);

                        var basicOcspResp = (Asn1Encodable) ori.ToAsn1Object();

                        storedCrls.Add(basicOcspResp.GetDerEncoded());
                    }
                }

                // Every signer, including countersignatures, gets the same list of CRLs and OCSP
                // responses from the store. It is appended to any list found in that signer's own
                // signed attributes. The CAdES level is set here, after the revocation data is in
                // place, because the level check reads it.
                foreach (Pkcs7SignatureVerificationResult signatureResult in result)
                {
                    if (signatureResult.SigningCertificateInformation.RevocationInformationStoredInDocument == null)
                    {
                        // This list object is then shared by every signer that had no list of its
                        // own. An AddRange on one of these signers would show up on all of them.
                        signatureResult.SigningCertificateInformation.RevocationInformationStoredInDocument = storedCrls;
                    }
                    else
                    {
                        signatureResult.SigningCertificateInformation.RevocationInformationStoredInDocument.AddRange(storedCrls);
                    }

                    CertificateRevocationChecker.AddRevocationInformationFromDssDictionary(signatureResult, ltvInformation);

                    signatureResult.CadesLevel = GetCadesLevelOfSignatureResult(signatureResult, cms, result);
                }
            }
            catch (Exception ex)
            {
                //we just dont want the revocation info, we already have a signing date
                SdkLogging.Log("Error on ParseRevocationInformation : ", ex);
            }
        }

        private static X509Certificate GetSigningCertAndVerifyCms(SignerInformation signerInformation, X509Certificate signingCertificate,
                                                                  out bool integrityValid, out string encryptionAlgorithmDigest)
        {
            //try to verify the signature
            try
            {
                integrityValid = signerInformation.Verify(
                    signingCertificate.GetPublicKey());
            }
            catch (CmsException)
            {
                //if we catch a CmsException, the signature could not be verified
                integrityValid = false;
            }
            // The ECDSA-with-SHA256 OID is reported as the generic ECDSA OID, so callers see a
            // single value for ECDSA.
            encryptionAlgorithmDigest = signerInformation.EncryptionAlgOid;
            if (encryptionAlgorithmDigest == DotNetOid.EncryptionAlgID_ECDSA256.Value)
            {
                encryptionAlgorithmDigest = DotNetOid.EncryptionAlgID_ECDSA.Value;
            }

            return signingCertificate;
        }

        private static ValidateTimeResult GetTimestampInformation(SignerInformation signerInfo)
        {
            var unsignedAttributes = signerInfo.UnsignedAttributes;
            if (unsignedAttributes != null)
            {
                Org.BouncyCastle.Asn1.Cms.Attribute i = unsignedAttributes[PkcsObjectIdentifiers.IdAASignatureTimeStampToken];

                if (i != null)
                {
                    TimeStampToken tst = TimeStampValidator.AttributeToTimestampToken(i);
                    // The timestamp's message imprint must be the hash of the signature value,
                    // taken with the hash algorithm the token names. The hash is recomputed with
                    // that algorithm before the token is verified.
                    var digest = new Digest(Digest.MapOidToDigestAlgorithm(tst.TimeStampInfo.MessageImprintAlgOid));
                    byte[] sigBytes = signerInfo.GetSignature();

                    byte[] signatureDigest = digest.ComputeHash(sigBytes);
                    return new TimeStampValidator().VerifyTimeStampToken(signatureDigest, tst);
                }
            }

            // With no timestamp attribute, an empty result is returned. TimestampInformation is
            // then null, and callers use that to choose the signing-time path.
            return new ValidateTimeResult();
        }

        private static DateTime FindSingingTimeAndVerifyToken(Org.BouncyCastle.Asn1.Cms.AttributeTable attributeTable)
        {
            Org.BouncyCastle.Asn1.Cms.Attribute at = attributeTable[CmsAttributes.SigningTime];
            if (at != null)
            {
                // Only the first value of the signing-time attribute is used.
                Asn1Object o = at.AttrValues[0].ToAsn1Object();
                //internal encoding of the date may differ and this will then fail (not sure why, but it happens):
                //e.g.	TestSimpleDetachedSignature_OtherRevInfoWithSha256Alg_IsValidAndLTA (Signing.UnitTest)	
                //      System.Security.Cryptography.CryptographicException : Could not find a valid ASN.1 UTC or GeneralizedTime object in the stream.
                try
                {
                    return Time.GetInstance(o).Date;
                }
                catch (Exception)
                {
                    //Try to decode manually.
                    if (o is DerGeneralizedTime && ((DerGeneralizedTime) o).TimeString.Length == 13)
                    {
                        const DateTimeStyles styles = DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal;
                        return DateTime.ParseExact(((DerGeneralizedTime) o).TimeString, "yyyyMMddHHmmss.f", DateTimeFormatInfo.InvariantInfo, styles);
                    }
                    else
                    {
                        throw;
                    }
                }
            }
            // With no signing-time attribute, DateTime's default value is returned instead of
            // null.
            return new DateTime();
        }

        private static List<byte[]> FindAndValidateRevocationInformationOtherRevInfo(Org.BouncyCastle.Asn1.Cms.AttributeTable attributeTable)
        {
            var storedCrls = new List<byte[]>();
            // Revocation values kept in a signed attribute under this OID. The value set can hold
            // plain items, sequences of items, or tagged items that wrap either one item or a
            // nested sequence. Each leaf is stored as its own encoded entry, and a missing
            // attribute gives an empty list, not null.
            Org.BouncyCastle.Asn1.Cms.Attribute att = attributeTable[new DerObjectIdentifier("1.3.6.1.5.5.7.48.3.1")];
            if (att != null)
            {
                foreach (Asn1Object asnDEROctetStringObject in (Asn1Set)(DerSet)att.AttrValues)
                {
                    var asnSequencesOfItems = asnDEROctetStringObject as DerSequence;
                    if (asnSequencesOfItems != null)
                    {
                        foreach (Asn1Object sequenceItem in asnSequencesOfItems)
                        {
                            var taggedObject = sequenceItem as DerTaggedObject;
                            if (taggedObject != null)
                            {
                                //we have a taggedItem
                                Asn1Object taggedItem = taggedObject.GetObject();

                                //som ppl encode nested structures with wrappingctagged items, some don't 
                                //there are cases where a asn1sequences contain one asnstream with multiple items and some
                                //where a asnsequence contains multiple objects of items
                                var nestedAsn1Sequence = taggedItem as DerSequence;
                                if (nestedAsn1Sequence != null)
                                {
                                    foreach (Asn1Object asn1Object in nestedAsn1Sequence)
                                    {
                                        storedCrls.Add(asn1Object.GetEncoded());
                                    }
                                }
                                else
                                {
                                    storedCrls.Add(taggedItem.GetEncoded());
                                }
                            }
                            else
                            {
                                storedCrls.Add(sequenceItem.GetEncoded());
                            }
                        }
                    }
                    else
                    {
                        storedCrls.Add(asnDEROctetStringObject.GetEncoded());
                    }
                }
            }

            return storedCrls;
        }

        private static void ParseRevocationInformationList(List<byte[]> revocationInfos, List<OcspResp> ocspResponses, List<X509Crl> crls)
        {
            foreach (var revocationInfo in revocationInfos)
            {
                CertificateRevocationChecker.ParseRevocationInformation(revocationInfo, ocspResponses, crls);
            }
        }


        private static bool IsSigningCertificateIdentifierPresent(Pkcs7SignatureVerificationResult result, SignerInformation signerAsSignatureInformation)
        {
            // Without a parsed signing certificate, the attributes are not checked and no level
            // can be assigned.
            if (result.SigningCertificateInformation.ValidatedCertificate == null)
            {
                //in this case we don't have a valid signer and therefore also no signed attribute
                return false;
            }
            else
            {
                var expectedSignedAttributes = new List<DerObjectIdentifier>(new[]
                                                                                {
                                                                                    PkcsObjectIdentifiers.Pkcs9AtContentType,
                                                                                    PkcsObjectIdentifiers.Pkcs9AtMessageDigest,
                                                                                    PkcsObjectIdentifiers.Pkcs9AtSigningTime,
                                                                                });
                if (signerAsSignatureInformation.SignedAttributes == null)
                {
                    return false;
                }
                foreach (DerObjectIdentifier attribute in expectedSignedAttributes)
                {
                    if (signerAsSignatureInformation.SignedAttributes[attribute] == null)
                    {
                        return false;
                    }
                }
                if (signerAsSignatureInformation.SignedAttributes[PkcsObjectIdentifiers.IdAASigningCertificate] == null
                        && signerAsSignatureInformation.SignedAttributes[PkcsObjectIdentifiers.IdAASigningCertificateV2] == null)
                {
                    return false;
                }
            }
            return true;
        }


        /// <summary>
        /// Only clean CAdES levels don't count, eg additionally archiveTimestampV3 to B-LT 
        /// </summary>
        /// <param name="signatureResult"></param>
        /// <param name="cms"></param>
        /// <param name="allSignerresults"></param>
        /// <returns></returns>
        private static CadesLevels GetCadesLevelOfSignatureResult(Pkcs7SignatureVerificationResult signatureResult, CmsSignedData cms, List<Pkcs7SignatureVerificationResult> allSignerresults)
        {
            var signerAsSignature = IPkcs7Signer.FindSignerInformation(cms, signatureResult.Id);
            // A signature without content type, message digest, signing time and a
            // signing-certificate attribute (v1 or v2) gets no level at all, even if it has
            // timestamps and revocation data.
            if (signerAsSignature == null || !IsSigningCertificateIdentifierPresent(signatureResult, signerAsSignature))
            {
                return CadesLevels.None;
            }
            // Without a signature timestamp the level stops at B, and stored revocation data is
            // not looked at.
            if (signatureResult.TimeTrustState.TimestampInformation == null)
            {
                return CadesLevels.CAdES_BASELINE_B;
            }

            var ocspResponses = new List<OcspResp>();
            var crls = new List<X509Crl>();
            ParseRevocationInformationList(signatureResult.SigningCertificateInformation.RevocationInformationStoredInDocument, ocspResponses, crls);
            // Revocation data must cover both the signer's chain and the timestamp authority's
            // chain, so the two root lists are concatenated. The last argument is true here and
            // false for countersigners below, so the two calls check differently.
            if (!CertificateRevocationChecker.HasRelevantRevocationInformation(signatureResult, signatureResult.SigningCertificateInformation.RootCertificateChain.Concat(signatureResult.TimeTrustState.RootCertificateChain).ToList(), ocspResponses, crls, true))
            {
                return CadesLevels.CAdES_BASELINE_T;
            }

            // Countersignatures are linked to their parent by Id, the hex SHA-256 of the parent's
            // signature value. Each one that covers this signature must also carry revocation data
            // for its own chain, or the level stays at T.
            var signaturesWhichTimestampsCoverThisSignature = allSignerresults.Where(x => string.Equals(x.CounterSignatureForId, signatureResult.Id, StringComparison.CurrentCultureIgnoreCase)).ToArray();
            if (ArrayUtilities.HasElements(signaturesWhichTimestampsCoverThisSignature))
            {
                foreach (Pkcs7SignatureVerificationResult signatureWhichTimestampCoversThisSignature in signaturesWhichTimestampsCoverThisSignature)
                {
                    var ocspRespsf = new List<OcspResp>();
                    var crlsf = new List<X509Crl>();
                    ParseRevocationInformationList(signatureWhichTimestampCoversThisSignature.SigningCertificateInformation.RevocationInformationStoredInDocument, ocspRespsf, crlsf);
                    if (!CertificateRevocationChecker.HasRelevantRevocationInformation(signatureWhichTimestampCoversThisSignature, signatureWhichTimestampCoversThisSignature.SigningCertificateInformation.RootCertificateChain.Concat(signatureWhichTimestampCoversThisSignature.TimeTrustState.RootCertificateChain).ToList(), ocspRespsf, crlsf, false))
                    {
                        return CadesLevels.CAdES_BASELINE_T;
                    }
                }
            }
            // Only a signature that has already reached LT is checked here. An archive timestamp
            // that checks out raises it to LTA; any other outcome leaves it at LT.
            if (!new SignatureTimestampChecker(cms).IsTimestampValid(signerAsSignature))
            {
                return CadesLevels.CAdES_BASELINE_LT;
            }
            else
            {
                return CadesLevels.CAdES_BASELINE_LTA;
            }
        }

        /// <summary>
        /// Checks for cades signing levels B, T, LT and LTA.
        /// </summary>
        /// <param name="cms"></param>
        /// <param name="signedData"></param>
        /// <returns></returns>
        public static CadesLevels GetCadesLevelOfLastSignature(byte[] cms, byte[] signedData = null)
        {
            CmsSignedData signedCms;
            // The document is fully verified first, and it is parsed a second time below. The
            // level is taken from the last entry in the result, which is the last countersignature
            // in the walk if the last top-level signer has any.
            var result = signedData == null ? VerifyAttachedData(cms) : VerifyDetachedData(cms, signedData);

            //if there is no signature, return None
            if(result == null || result.Count < 1)
            {
                return CadesLevels.None;
            }

            //get the last signature information 
            Pkcs7SignatureVerificationResult lastSignatureHandle = result.Last();

            //prepare bouncycastle signed data information to produce the signer information related to lastSignatureHandle
            signedCms = CreateCmsSignedData(cms, signedData);
            return GetCadesLevelOfSignatureResult(lastSignatureHandle, signedCms, result);
        }

        /// <summary>
        /// CadesLevels supported in Ades-Signatures
        /// </summary>
        public enum CadesLevels
        {
            /// <summary>
            /// None because of missing attributes/certificates.
            /// </summary>
            None,
            /// <summary>
            /// Baseline B level
            /// </summary>
            CAdES_BASELINE_B,
            /// <summary>
            /// Baseline T level
            /// </summary>
            CAdES_BASELINE_T,
            /// <summary>
            /// Baseline LT level
            /// </summary>
            CAdES_BASELINE_LT,
            /// <summary>
            /// Baseline LTA level
            /// </summary>
            CAdES_BASELINE_LTA
        }
    }
}
