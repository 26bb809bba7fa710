using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using quateza.Sdk.Signing.Certificates;
using quateza.Sdk.Signing.Common.Timestamping;
using quateza.Sdk.Signing.Common.Verification;
using quateza.Sdk.Signing.Common.Verification.Timestamp;
using quateza.Sdk.Utilities.Certificates;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Cms;
using Org.BouncyCastle.Asn1.Pkcs;
using Org.BouncyCastle.Cms;
using Org.BouncyCastle.Ocsp;
using Org.BouncyCastle.Tsp;
using Org.BouncyCastle.X509;
using Org.BouncyCastle.X509.Store;
using X509Certificate = Org.BouncyCastle.X509.X509Certificate;

namespace quateza.Sdk.Signing.Pkcs7
{
	public class Pkcs7Verifier
	{
        public enum CadesLevels
        {
            None,
            CAdES_BASELINE_B,
            CAdES_BASELINE_T,
            CAdES_BASELINE_LT,
            CAdES_BASELINE_LTA
        }





		/// <summary>
		///     Verifies the attached data of the given Pkcs7/CMS
		/// </summary>
		/// <param name="encodedSignedCms">The pkcs7, SignedCMS encoded signature</param>
		/// <returns>The verification result</returns>
		public static Pkcs7VerificationResult VerifyAttachedData(byte[] encodedSignedCms)
		{
			if (encodedSignedCms == null)
			{
				throw new ArgumentNullException((StringResourceCache.GetCachedString(-1440417700)));
			}

			CmsSignedData cmsSignedData;

			try
			{
				cmsSignedData = GetCmsSignedData(encodedSignedCms, null);
			}
			catch (Exception e)
			{
				throw new CryptographicException((StringResourceCache.GetCachedString(-1440417367)), e);
			}

			// return verification result
			var result = new Pkcs7VerificationResult
			{
				IsDetached = false,
				OriginalData = IPkcs7Signer.GetSignedContentBytes(cmsSignedData)
			};
			return GetPkcs7VerifictionResult(cmsSignedData, result);
		}

		private static CmsSignedData GetCmsSignedData(byte[] signedData, byte[] content)
		{
			// load CmsSignedData
			using (var bytesCmsSignedData = new MemoryStream(signedData, false))
			{
				// With content given the CMS is treated as detached and the supplied bytes stand
				// for the encapsulated content.
				return content != null
					? new CmsSignedData(new CmsProcessableByteArray(content),
						ContentInfo.GetInstance(Asn1Object.FromStream(bytesCmsSignedData)))
					: new CmsSignedData(ContentInfo.GetInstance(Asn1Object.FromStream(bytesCmsSignedData)));
			}
		}

		/// <summary>
		///     Verifies the detached data of the given Pkcs7/CMS.
		/// </summary>
		/// <param name="encodedSignedCms">The pkcs7, SignedCMS encoded signature.</param>
		/// <param name="content">The content.</param>
		/// <returns>The verification result</returns>
		public static Pkcs7VerificationResult VerifyDetachedData(byte[] encodedSignedCms, byte[] content)
		{
			if (encodedSignedCms == null)
			{
				throw new ArgumentNullException((StringResourceCache.GetCachedString(-1440417303)));
			}

			if (content == null)
			{
				throw new ArgumentNullException((StringResourceCache.GetCachedString(-1440417306)));
			}

			CmsSignedData cmsSignedData;
			try
			{
				cmsSignedData = GetCmsSignedData(encodedSignedCms, content);
			}
			catch (Exception e)
			{
				throw new CryptographicException((StringResourceCache.GetCachedString(-1440417367)), e);
			}

			// return verification result
			var result = new Pkcs7VerificationResult
			{
				IsDetached = true,
				OriginalData = content
			};
			return GetPkcs7VerifictionResult(cmsSignedData, result);
		}

		/// <summary>
		/// Checks the given data signed by pkcs7/CMS format.
		/// </summary>
		/// <param name="data">The data.</param>
		/// <returns></returns>
		public static bool IsSignedWithPkcs7(byte[] data)
		{
			// Any parse failure, including null input, gives false; no signature is checked.
			try
			{
				GetCmsSignedData(data, null);
				return true;
			}
			catch
			{
				return false;
			}
		}


		/// <summary>
		///     Gets the PKCS7/CMS verifiction result
		/// </summary>
		/// <param name="cmsSignedData">The CMS/PKCS7 structure</param>
		/// <param name="result">
		///     The partially filled PKCS7/CMS verification result object. The result will be returned within
		///     this object.
		/// </param>
		/// <returns></returns>
		private static Pkcs7VerificationResult GetPkcs7VerifictionResult(CmsSignedData cmsSignedData,
			Pkcs7VerificationResult result)
		{
			try
			{
				var certificateStore = cmsSignedData.GetCertificates((StringResourceCache.GetCachedString(-1440400206)));
				// get certificate from CmsSignedData
				// ToList() forces the evaluation at this moment, otherwise Linq creates its deferred
				// objects wich lead to problems when this method was called multiple times
				var certificatesFromDocument = new SignerCertificateProvider(cmsSignedData).GetCertificatesSorted()
					.Select(cert => new X509Certificate2(cert.GetEncoded()))
					.ToList();
				// Top-level signers are filled first, and each signer's counter-signatures are
				// added straight after it, so the results list is in depth-first order.
				foreach (SignerInformation signer in cmsSignedData.GetSignerInfos().GetSigners())
				{
					FillPkcs7Result(result, signer, certificateStore, certificatesFromDocument, null /*countersignature of */);
				}

				// This second pass runs only after all signers are in the list, because the level
				// rating looks up counter-signatures among all results.
				FillPkcs7Result(cmsSignedData, result, certificatesFromDocument);
			}
			catch (CmsException ex)
			{
				throw new CryptographicException((StringResourceCache.GetCachedString(-1440417367)), ex);
			}

			return result;
		}

		/// <summary>
		///     Gets the signer information identifier. This is the SHA-1 hash of its signature.
		/// </summary>
		/// <param name="signer">The signer.</param>
		/// <returns></returns>
		internal static string GetSignatureId(SignerInformation signer)
		{
			return ComputeSignatureHash(signer.GetSignature());
		}

        /// <summary>
        /// The id is SHA-1 over the raw signature bytes in hyphenated hex, for example "0A-1B-..."
        /// with 20 pairs.
        /// </summary>
        internal static string ComputeSignatureHash(byte[] signature)
		{
			var sha1 = SHA1.Create();
			return BitConverter.ToString(sha1.ComputeHash(signature));
		}

		private static void FillPkcs7Result(Pkcs7VerificationResult result,
			SignerInformation signer, 
            IX509Store certificateStore,
			List<X509Certificate2> certificatesFromDocument,
            string counterSignatureForId)
		{
			// Only the first matching certificate is used for verification; no match at all makes
			// the whole verification throw.
			var signerCertificates = new ArrayList(certificateStore.GetMatches(signer.SignerID));
			// no certificates found
			if (signerCertificates.Count < 1)
			{
				throw new CryptographicException((StringResourceCache.GetCachedString(-1440417293)));
			}

			var signingCertificate = GetBouncyCastleSignatureVerification((X509Certificate) signerCertificates[0], signer, out var isSignatureValid, out var hashAlgorithm);
			var signatureResult = new Pkcs7SignatureVerificationResult(
				isSignatureValid ? SignatureIntegrity.Valid : SignatureIntegrity.Invalid,
				new CertificateValidationResult(), new ValidateTimeResult(), hashAlgorithm, signer.DigestAlgOid);

			// collect certificate information
			signatureResult.SigningCertificateInformation.ValidatedCertificate =
                CertificateHelper.ParseCertificate(signingCertificate.GetEncoded(), null, X509KeyStorageFlags.EphemeralKeySet);

			// mark counter signature
			signatureResult.Id = GetSignatureId(signer);
			signatureResult.CounterSignatureForId = counterSignatureForId;

			// collect the relevant root certificates
			signatureResult.SigningCertificateInformation.RootCertificateChain = new CertificateHelper(signatureResult.SigningCertificateInformation.ValidatedCertificate).FindRelevantRoots(certificatesFromDocument);

			signatureResult.TimeTrustState = FillTimeTrustState(signer);
			var signedAttributes = signer.SignedAttributes;
			if (signedAttributes != null)
			{
				// if there is not timestamping time for the current signature. If there is no timestamping time, the signing time will be fetched from the signedAttributes.
				if (signatureResult.TimeTrustState.TimestampInformation == null)
				{
					signatureResult.TimeTrustState.ValidatedTimeInUtc = GetSigningtimeFromAttributes(signedAttributes);
				}
				// Revocation data in a signed attribute is stored per signature; CRLs from the CMS
				// certificate set are appended to it later.
				signatureResult.SigningCertificateInformation.RevocationInformationStoredInDocument =  GetRevocationInformation(signedAttributes);
			}

                    
			result.Add(signatureResult);

			// Recursion puts counter-signatures of counter-signatures in the list as well, each
			// tagged with the id of its direct parent.
			foreach (SignerInformation counterSigner in signer.GetCounterSignatures().GetSigners())
			{
				FillPkcs7Result(result, counterSigner, certificateStore, certificatesFromDocument, signatureResult.Id);
			}
		}

		private static void FillPkcs7Result(CmsSignedData cmsSignedData,
			Pkcs7VerificationResult result, List<X509Certificate2> certificatesFromDocument)
		{
            try
            {
                var longTermValidationInformation = new LongTermValidationInformation()
                {
                    Certificates = certificatesFromDocument
                };
                var ocspResponses = new List<byte[]>();
                var ltvCrls = cmsSignedData.GetCrls();
                if (ltvCrls != null)
                {
                    foreach (Asn1Encodable crlObject in ltvCrls)
                    {
                        var crl = crlObject.GetEncoded();
                        ocspResponses.Add(crl);
                    }
                }
                // The same ocspResponses list object becomes the revocation list of every result
                // that had none, so a later AddRange on one of those lists also changes the
                // others.
                foreach (var resultItem in result)
                {
                    if (resultItem.SigningCertificateInformation.RevocationInformationStoredInDocument == null)
                    {
                        resultItem.SigningCertificateInformation.RevocationInformationStoredInDocument = ocspResponses;
                    }
                    else
                    {
                        resultItem.SigningCertificateInformation.RevocationInformationStoredInDocument.AddRange(ocspResponses);
                    }
                    
                    CertificateRevocationChecker.AddRevocationInformationFromDssDictionary(resultItem, longTermValidationInformation);
                    // determine the CAdES level (method relies on already added rev. info from DSS).
                    resultItem.CadesLevel = GetCadesLevelOfSignature(resultItem, cmsSignedData, result);
                }
            }
            catch (Exception ex)
            {
                // Failures here are logged and swallowed, so results from the signer pass are
                // still returned even when revocation merging or level rating fails part way.
                SdkLogging.Log((StringResourceCache.GetCachedString(-1440417529)), ex);
            }
        }

		/// <summary>
		/// Gets the BouncyCastle signature verification result.
		/// </summary>
		/// <param name="certificate">The certificate.</param>
		/// <param name="signer">The signer.</param>
		/// <param name="isSignatureValid">if set to <c>true</c> [is signature valid].</param>
		/// <param name="hashAlgorithmName">Name of the algorithm</param>
		private static X509Certificate GetBouncyCastleSignatureVerification(X509Certificate certificate,
			SignerInformation signer, out bool isSignatureValid, out string hashAlgorithmName)
		{
			try
			{
				// A CmsException from Verify counts as an invalid signature and does not end the
				// verification.
				isSignatureValid = signer.Verify(certificate.GetPublicKey());
			}
			catch (CmsException)
			{
				isSignatureValid = false;
			}

			hashAlgorithmName = signer.EncryptionAlgOid;
			if (hashAlgorithmName == (StringResourceCache.GetCachedString(-1440433713)) || hashAlgorithmName == (StringResourceCache.GetCachedString(-1440433705)))
			{
				hashAlgorithmName = (StringResourceCache.GetCachedString(-1440434004));
			}
			return certificate;
		}

		/// <summary>
		///     Fills the time trust state.
		/// </summary>
		/// <param name="signer">The signer.</param>
		/// <returns></returns>
		private static ValidateTimeResult FillTimeTrustState(
			SignerInformation signer)
		{
			// locate the Signed Timestamp Token within the unsigned attributes.
			var timestampAttribute = signer.UnsignedAttributes?[PkcsObjectIdentifiers.IdAASignatureTimeStampToken];
			if (timestampAttribute != null)
			{
				var timestampToken = TimeStampValidator.AttributeToTimestampToken(timestampAttribute);
                var tsDigest = new quateza.Sdk.CryptoUtilities.Digests.Digest(timestampToken.TimeStampInfo.MessageImprintAlgOid);
				// The timestamp's message imprint covers the signature value, hashed with the
				// algorithm the timestamp itself names.
				var hashedMessage = tsDigest.ComputeHash(signer.GetSignature());
                return new TimeStampValidator().VerifyTimeStampToken(hashedMessage, timestampToken);
			}

			return new ValidateTimeResult();
		}

        /// <summary>
        /// Gets the signing time form attributes.
        /// </summary>
        /// <param name="signedAttributes">The attributes.</param>
        /// <returns></returns>
        private static DateTime GetSigningtimeFromAttributes(AttributeTable signedAttributes)
        {
            var signingTime = signedAttributes[CmsAttributes.SigningTime];
            if (signingTime != null)
            {
                var attrObj = signingTime.AttrValues[0].ToAsn1Object();
                try
                {
                    return Time.GetInstance(attrObj).Date;
                }
                catch (Exception)
                {
                    // If the standard parse fails, only a generalized time with a 13-character
                    // string is parsed by a fixed format; anything else rethrows the first error.
                    var derGeneralizedTime = attrObj as DerGeneralizedTime;
                    // handle special case with format in yyMMddHHmmssZ which was deprecated
                    if ((derGeneralizedTime != null) && (derGeneralizedTime.TimeString.Length == 13))
                    {
                        const DateTimeStyles signingTimeDTStyle = DateTimeStyles.AssumeUniversal
                                                                  | DateTimeStyles.AdjustToUniversal;

                        return DateTime.ParseExact(derGeneralizedTime.TimeString, StringResourceCache.GetCachedString(-1440417419), DateTimeFormatInfo.InvariantInfo, signingTimeDTStyle);
                    }
                    throw;
                }
            }

            // No signing-time attribute gives DateTime's default value, not null.
            return new DateTime();
        }

        /// <summary>
        /// Gets the revocation information stored within a document.
        /// </summary>
        /// <param name="attributes">The attributes.</param>
        /// <returns></returns>
        private static List<byte[]> GetRevocationInformation(AttributeTable attributes)
        {
            var result = new List<byte[]>();
            var adobeAcrobatAttribute = attributes[new DerObjectIdentifier(StringResourceCache.GetCachedString(-1440415849))];
            if (adobeAcrobatAttribute != null)
            {
                // Each attribute value may be a sequence of tagged entries, a tagged entry may
                // hold a sequence of items, and every leaf is stored in DER form; values that are
                // not sequences are stored whole.
                foreach (Asn1Object encodedSequence in (DerSet)adobeAcrobatAttribute.AttrValues)
                {
                    var defaultRevocationInformationSequence = encodedSequence as DerSequence;
                    if (defaultRevocationInformationSequence != null)
                    {
                        foreach (Asn1Object revocationInformation in defaultRevocationInformationSequence)
                        {
                            var taggedRevInformation = revocationInformation as DerTaggedObject;
                            if (taggedRevInformation != null)
                            {
                                var revocationInformationValue = taggedRevInformation.GetObject();

                                var sequencedRevValue = revocationInformationValue as DerSequence;
                                if (sequencedRevValue != null)
                                {
                                    foreach (Asn1Object sequenceDerObj in sequencedRevValue)
                                    {
                                        result.Add(sequenceDerObj.GetEncoded());
                                    }
                                }
                                else
                                {
                                    result.Add(revocationInformationValue.GetEncoded());
                                }
                            }
                            else
                            {
                                result.Add(revocationInformation.GetEncoded());
                            }
                        }
                    }
                    else
                    {
                        result.Add(encodedSequence.GetEncoded());
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Parses revocation information list stored within a document
        /// </summary>
        /// <param name="revocationInformation">The revocation information.</param>
        /// <param name="ocspResponses">The OCSP responses.</param>
        /// <param name="crls">The CRLs.</param>
        private static void ParseDocumentRevocationInformation(List<byte[]> revocationInformation, List<OcspResp> ocspResponses, List<X509Crl> crls)
        {
            foreach (var revocationInformationEntry in revocationInformation)
            {
                CertificateRevocationChecker.ParseRevocationInformation(revocationInformationEntry, ocspResponses, crls);
            }
        }

        /// <summary>
        /// Checks wheter the given signer info holds all necessary attributes.
        /// Those attributes are 4.2.1 - 4.2.3 from ETSI - EN - 319122 - 1 V1.1.1
        /// </summary>
        /// <param name="signatureResult">The signature result.</param>
        /// <param name="unsignedSignatureAttributes">The unsigned signature attributes.</param>
        /// <returns></returns>
        private static bool HasCAdESCompliantAttributes(Pkcs7SignatureVerificationResult signatureResult, SignerInformation unsignedSignatureAttributes)
        {
            if (signatureResult.SigningCertificateInformation.ValidatedCertificate == null)
            {
                return false;
            }

            foreach (DerObjectIdentifier attributeIdentifier in new List<DerObjectIdentifier>() { PkcsObjectIdentifiers.Pkcs9AtContentType, PkcsObjectIdentifiers.Pkcs9AtMessageDigest, PkcsObjectIdentifiers.Pkcs9AtSigningTime })
            {
                if (unsignedSignatureAttributes.SignedAttributes[attributeIdentifier] == null)
                {
                    return false;
                }
            }

            if (unsignedSignatureAttributes.SignedAttributes[PkcsObjectIdentifiers.IdAASigningCertificate] == null && unsignedSignatureAttributes.SignedAttributes[PkcsObjectIdentifiers.IdAASigningCertificateV2] == null)
            {
                return false;
            }
            return true;
        }

        private static CadesLevels GetCadesLevelOfSignature(Pkcs7SignatureVerificationResult signatureResult, CmsSignedData cms, List<Pkcs7SignatureVerificationResult> allSignatures)
        {
            var parsedSignerInfo = IPkcs7Signer.FindSignerInformation(cms, signatureResult.Id);
            // A signature without content type, message digest, signing time or a
            // signing-certificate attribute, or whose signer info cannot be found again by its id,
            // rates None before any timestamp or revocation data is looked at.
            if ((parsedSignerInfo == null) || !HasCAdESCompliantAttributes(signatureResult, parsedSignerInfo))
            {
                return CadesLevels.None;
            }

            if (signatureResult.TimeTrustState.TimestampInformation == null)
            {
                return CadesLevels.CAdES_BASELINE_B;
            }

            // Time-Stamp-Level
            var ocspResponses = new List<OcspResp>();
            var crls = new List<X509Crl>();
            ParseDocumentRevocationInformation(signatureResult.SigningCertificateInformation.RevocationInformationStoredInDocument, ocspResponses, crls);
            if (!CertificateRevocationChecker.HasRelevantRevocationInformation(
                signatureResult,
                signatureResult.SigningCertificateInformation.RootCertificateChain.Concat(
                    signatureResult.TimeTrustState.RootCertificateChain).ToList(), ocspResponses, crls, true))
            {
                return CadesLevels.CAdES_BASELINE_T;
            }

            // Counter-signatures point to their parent through CounterSignatureForId, which holds
            // the parent's SHA-1 signature id, so this picks the direct counter-signers of this
            // signature.
            var relevantSignatures = allSignatures
                .Where(sig => string.Equals(sig.CounterSignatureForId, signatureResult.Id, StringComparison.CurrentCultureIgnoreCase))
                .ToArray();
            if (relevantSignatures.Any())
            {
                // In a CAdES-BES only the relevant signature-timestamp is in T-Level - check this condition.
                foreach (var counterSignatureResult in relevantSignatures)
                {
                    var counterSignedOcspResponses = new List<OcspResp>();
                    var counterSignedCrls = new List<X509Crl>();
                    ParseDocumentRevocationInformation(counterSignatureResult.SigningCertificateInformation.RevocationInformationStoredInDocument, counterSignedOcspResponses, counterSignedCrls);
                    // Each counter-signer is checked against its own parsed OCSP responses
                    // and CRLs, with the last argument false, while the parent's own check passes
                    // true; one counter-signer failing drops the whole signature to T.
                    if (!CertificateRevocationChecker.HasRelevantRevocationInformation(
                            counterSignatureResult,
                            counterSignatureResult.SigningCertificateInformation.RootCertificateChain.Concat(
                                counterSignatureResult.TimeTrustState.RootCertificateChain).ToList(), counterSignedOcspResponses, counterSignedCrls, false))
                    {
                        return CadesLevels.CAdES_BASELINE_T;
                    }
                }
            }

            // Reaching this point means a timestamp exists and the revocation data covers the
            // signer's and timestamp authority's chains, so the level is at least LT.
            if (!new ArchiveTimestampChecker(cms).HasArchiveTimestamp(parsedSignerInfo))
            {
                return CadesLevels.CAdES_BASELINE_LT;
            }
            else
            {
                // all embedded timestamps contain archive timestamps
                return CadesLevels.CAdES_BASELINE_LTA;
            }
        }


        /// <summary>
        ///     Gets the CADES baseline level of the last signature.
        /// </summary>
        /// <param name="cms">the pkcs7/CMS signature.</param>
        /// <param name="signedData">The signed data in case of detached signature - null otherwise.</param>
        /// <returns></returns>
        public static CadesLevels GetCadesLevelOfLastSignature(byte[] cms, byte[] signedData = null)
        {
            var result = signedData == null ? VerifyAttachedData(cms) : VerifyDetachedData(cms, signedData);
            if ((result == null) || result.Count < 1)
            {
                return CadesLevels.None;
            }

            // Last() is the last entry in the depth-first list, which can be a counter-signature
            // rather than a top-level signer.
            var currentVerificationResult = result.Last();
            // The CMS is parsed again because the level rating needs the signed data, which the
            // verification result does not hold.
            var cmsSignedData = GetCmsSignedData(cms, signedData);

            return GetCadesLevelOfSignature(currentVerificationResult, cmsSignedData, result);
        }
    }
}
