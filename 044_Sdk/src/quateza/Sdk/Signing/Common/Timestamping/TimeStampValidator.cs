/*
 * Checks RFC 3161 timestamps with BouncyCastle, both for tokens embedded in signatures and for
 * fresh server replies. Raw bytes or a CMS attribute are parsed into a TimeStampToken by
 * GetTimestampTokenFromData. VerifyTimeStampToken then compares the token's message imprint with
 * the caller's hash, finds the signer certificate among the token's certificates and verifies the
 * token signature, reporting problems in a ValidateTimeResult rather than throwing.
 * ValidateTimestampResponse serves TimestampRequester instead: it checks a reply against its
 * request and throws TimeStampGenerationException on any failure. The class has no fields, so
 * calls share no state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Cmp;
using Org.BouncyCastle.Asn1.Cms;
using Org.BouncyCastle.Asn1.Tsp;
using Org.BouncyCastle.Cms;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Tsp;
using Org.BouncyCastle.X509;
using quateza.Sdk.Certificate;
using quateza.Sdk.Common.Exceptions;
using quateza.Sdk.Signing.Common.Verification.Timestamp;

namespace quateza.Sdk.Signing.Common.Timestamping
{
    public class TimeStampValidator
    {
	    /// <summary>
	    /// Parses the bytes the same way as VerifyTimeStampToken and returns the message-imprint
	    /// hash algorithm OID without checking anything else; a token without TSTInfo throws.
	    /// </summary>
	    public string GetHashAlgorithmOidFromToken(byte[] asn1TimestampTokenData)
	    {
		    var token = GetTimestampTokenFromData(asn1TimestampTokenData);
		    if (token.TimeStampInfo == null)
			    throw new ArgumentNullException(nameof(asn1TimestampTokenData),
				    Messages.NoVerificationInfoFoundInTimestampToken);
			return token.TimeStampInfo.MessageImprintAlgOid;
	    }

        /// <summary>
        ///     Verifies the time stamp response against the given hash value.
        /// </summary>
        /// <param name="hashValue">The hash value.</param>
        /// <param name="asn1TimestampResponseData">The asn1 timestamp response data.</param>
        /// <returns>The validation result.</returns>
        /// <exception cref="ArgumentNullException">if a parameter is null or the timestamp response could not be read</exception>
        public ValidateTimeResult VerifyTimeStamp(byte[] hashValue, byte[] asn1TimestampResponseData)
        {
            if (hashValue == null)
                throw new ArgumentNullException(nameof(hashValue));

			if (asn1TimestampResponseData == null)
                throw new ArgumentNullException(nameof(asn1TimestampResponseData));

			Org.BouncyCastle.Tsp.TimeStampResponse timeStampResponse;
			try
			{
				var response = new Org.BouncyCastle.Tsp.TimeStampResponse(asn1TimestampResponseData);
                timeStampResponse = response;
            }
            catch
            {
                // Any parse failure becomes an ArgumentNullException, so callers get one exception
                // type for both null and unreadable input.
                throw new ArgumentNullException(Messages.TimestampResponseFailed, nameof(asn1TimestampResponseData));
            }

            // A reply that carries no token throws here before its status is read, so such a reply
            // raises instead of returning TimeStampStatusInvalid.
            if (timeStampResponse.TimeStampToken?.TimeStampInfo == null)
                throw new ArgumentNullException(Messages.NoVerificationInfoFoundInTimestampToken, nameof(asn1TimestampResponseData));

			// This Unknown result is returned only for a status other than Granted or
			// GrantedWithMods; granted replies get a fresh result from the token overload, which
			// starts from TrustedTime.
			var timeStampResult = new ValidateTimeResult(timeStampResponse.TimeStampToken.TimeStampInfo.GenTime, TimestampStatus.Unknown, TimestampErrors.None);
            if (timeStampResponse.Status == (int)PkiStatus.Granted || timeStampResponse.Status == (int)PkiStatus.GrantedWithMods)
				return VerifyTimeStampToken(hashValue, timeStampResponse.TimeStampToken);

			timeStampResult.ErrorCode = TimestampErrors.TimeStampStatusInvalid;
            return timeStampResult;
		}

        /// <summary>
        ///     Verifies a time stamp token against the given hash value.
        /// </summary>
        /// <param name="hashValue">the hash value</param>
        /// <param name="asn1TimestampTokenData">the asn1 data of the time stamp token</param>
        /// <returns>The validation result.</returns>
        /// <exception cref="ArgumentNullException">
        ///     if a parameter is null or the time stamp token could not be read
        /// </exception>
        public ValidateTimeResult VerifyTimeStampToken(byte[] hashValue, byte[] asn1TimestampTokenData)
        {
            if (hashValue == null)
                throw new ArgumentNullException(nameof(hashValue));

            var timeStampToken = GetTimestampTokenFromData(asn1TimestampTokenData);

            return VerifyTimeStampToken(hashValue, timeStampToken);
        }

		/// <summary>
		/// Accepts a full CMS SignedData message or, as a fallback, bytes that parse as a bare
		/// ASN.1 object; null input and failure of both attempts each throw ArgumentNullException.
		/// </summary>
		private static TimeStampToken GetTimestampTokenFromData(byte[] asn1TimestampTokenData)
		{
			if (asn1TimestampTokenData == null)
				throw new ArgumentNullException(nameof(asn1TimestampTokenData));

			TimeStampToken timeStampToken;
			try
			{
				var asn1Tsr = new TimeStampToken(new CmsSignedData(asn1TimestampTokenData));
				timeStampToken = asn1Tsr;
			}
			catch
			{
				try
				{
					// The fallback wraps the parsed object in a ContentInfo under a fixed
					// content-type OID, so signed data lacking its outer ContentInfo wrapper can
					// still be read as a token.
					var response = new TimeStampToken(new ContentInfo(new DerObjectIdentifier("1.2.840.113549.1.9.16.1.4"), Asn1Object.FromByteArray(asn1TimestampTokenData)));
					timeStampToken = response;
				}
				catch
				{
					throw new ArgumentNullException(Messages.TimestampResponseFailed, nameof(asn1TimestampTokenData));
				}
			}

			return timeStampToken;
		}

		/// <summary>
		/// A null attribute, a null value set or an empty set throws; only the first value is
		/// re-encoded and parsed, and any further values are ignored.
		/// </summary>
		public static TimeStampToken AttributeToTimestampToken(Org.BouncyCastle.Asn1.Cms.Attribute attribute)
        {
            if ((attribute != null ? attribute.AttrValues : null) == null)
                throw new ArgumentNullException(nameof(attribute));
            if (attribute.AttrValues.Count < 1)
                throw new ArgumentNullException(nameof(attribute));
            return GetTimestampTokenFromData(attribute.AttrValues[0].GetEncoded());
        }

        /// <summary>
        /// Checks hash binding, then the signer certificate, then the token signature, stopping at
        /// the first failure, so a result carries at most one of DocumentBindingFailed,
        /// TimestampCertUnknown or TimestampIntegrityFailed. TrustedTime survives only when the
        /// imprint matched and the signature verified against the certificate found inside the
        /// token.
        /// </summary>
        public ValidateTimeResult VerifyTimeStampToken(byte[] hashValue, TimeStampToken timeStampToken)
        {
            if(hashValue == null)
                throw new ArgumentNullException(nameof(hashValue));
            if (timeStampToken?.TimeStampInfo == null)
                throw new ArgumentNullException(nameof(timeStampToken), Messages.NoVerificationInfoFoundInTimestampToken);

            ValidateTimeResult trustStatus = new ValidateTimeResult(
					timeStampToken.TimeStampInfo.GenTime, 
					TimestampStatus.TrustedTime, 
					TimestampErrors.None
            );

            string tsaName = string.Empty;
            if (timeStampToken.TimeStampInfo != null)
            {
                if (timeStampToken.TimeStampInfo.Tsa != null)
                    if (timeStampToken.TimeStampInfo.Tsa.Name != null)
                    {
                        tsaName = timeStampToken.TimeStampInfo.Tsa.Name.ToString();
                    }
            }

            // Filled before any check, so even a failed result carries the encoded token and its
            // hash algorithm OID.
            trustStatus.TimestampInformation =
                new TimeStampInformation(timeStampToken.GetEncoded(),null,tsaName)
                {
                    HashAlgOid = timeStampToken.TimeStampInfo.MessageImprintAlgOid
                };

            // The caller's hash must equal the token's message imprint byte for byte; a null on
            // either side counts as a mismatch, giving DocumentBindingFailed before any
            // certificate lookup.
            if (!CompareBytes(hashValue, timeStampToken.TimeStampInfo.TstInfo.MessageImprint.GetHashedMessage()))
            {
                trustStatus.TimeTrustStatus = TimestampStatus.Unknown;
                trustStatus.ErrorCode = TimestampErrors.DocumentBindingFailed;
                return trustStatus;
            }

            trustStatus.TimeServerSigningCertificate = FindSigningCertificate(timeStampToken);

            // A missing signer sets a notice, not an error code, so ErrorCode stays None while the
            // status drops to Unknown.
            if (trustStatus.TimeServerSigningCertificate == null)
            {
                trustStatus.TimeTrustStatus = TimestampStatus.Unknown;
                trustStatus.Notice = TimestampNotices.TimestampCertUnknown;
                return trustStatus;
            }
            // Passing null to EnumerateMatches selects every certificate stored in the token.
            var certs = timeStampToken.GetCertificates().EnumerateMatches(null);
            List<X509Certificate2> certificateChain = new List<X509Certificate2>();
            if (certs != null)
            {
                if (certs.Count() > 0)
                {
                    certificateChain.AddRange(certs.Cast<Org.BouncyCastle.X509.X509Certificate>().Select(
                       s => CertificateHelper.ParseCertificate(s.GetEncoded(), null, X509KeyStorageFlags.DefaultKeySet)));
                }
            }
            // X509Certificate.Equals compares issuer and serial number rather than references, so
            // the signer is dropped and the remaining certificates become RootCertificateChain.
            trustStatus.RootCertificateChain = certificateChain.Where(s => !Equals(s, trustStatus.TimeServerSigningCertificate)).ToList();
            // BouncyCastle's Validate needs its own certificate type, so the signer is
            // round-tripped through its raw DER bytes.
            var cert = new X509CertificateParser().ReadCertificate(trustStatus.TimeServerSigningCertificate.GetRawCertData());
            
            try
            {
                // Checks the token signature with the signer certificate; any exception is kept as
                // ErrorCause instead of propagating.
                timeStampToken.Validate(cert);
                return trustStatus;
            }
            catch (System.Exception ex)
            {
                trustStatus.ErrorCode = TimestampErrors.TimestampIntegrityFailed;
                trustStatus.ErrorCause = ex;
                trustStatus.TimeTrustStatus = TimestampStatus.Unknown;
                return trustStatus;
            }

        }

        /// <summary>
        /// Returns the first token certificate matching the token's SignerID, or null when none
        /// matches; further matches are ignored.
        /// </summary>
        private static X509Certificate2 FindSigningCertificate(TimeStampToken timeStampToken)
        {
            X509Certificate2 timeServerSigningCertificate = null;

            var certs = timeStampToken.GetCertificates().EnumerateMatches(timeStampToken.SignerID);
            if (certs != null)
            {
                if (certs.Count() > 0)
                {
                    foreach (Org.BouncyCastle.X509.X509Certificate cert in certs)
                    {
                        X509Certificate2 signingCert = CertificateHelper.ParseCertificate(cert.GetEncoded(), null, X509KeyStorageFlags.DefaultKeySet);

						timeServerSigningCertificate = signingCert;
						break;
					}
                }
            }

            return timeServerSigningCertificate;
        }

        /// <summary>
        /// Unlike VerifyTimeStampToken this throws instead of returning a status, and every failure
        /// after the status check, including the missing-certificate error, is rewrapped by the
        /// catch below.
        /// </summary>
        public static ExternalTimestampResponse ValidateTimestampResponse(Uri serverUri, Org.BouncyCastle.Tsp.TimeStampResponse response, 
            Org.BouncyCastle.Tsp.TimeStampRequest request, bool skipTimestampCertificateVerification)
        {
            // A non-granted status throws with the PkiStatus enum name appended; status 2, for
            // example, appends Rejection.
            if (response.Status != (int)PkiStatus.Granted && response.Status != (int)PkiStatus.GrantedWithMods)
                throw new TimeStampGenerationException(Messages.TimestampResponseFailed
                                                       + Enum.GetName(typeof(PkiStatus), response.Status));

            var timeServerSigningCertificate = FindSigningCertificate(response.TimeStampToken);
            try
            {
                // Checks that the reply answers this request, such as a matching message imprint
                // and nonce; this runs even when certificate verification is skipped.
                response.Validate(request);
                if (!skipTimestampCertificateVerification)
                {
                    if (timeServerSigningCertificate == null)
                        throw new TimeStampGenerationException(Messages.CouldNotFindTimeStampSigningCertInResponse);
                    response.TimeStampToken.Validate(new X509CertificateParser().ReadCertificate(timeServerSigningCertificate.GetRawCertData()));                    
                }
            }
            catch (Exception ex)
            {
                // The whole reply is Base64-encoded into the message, so the failing response can
                // be inspected from the exception text.
                throw new TimeStampGenerationException(Messages.TimestampValidationFailed 
                    + Convert.ToBase64String(response.GetEncoded()) + Messages.TimestampIsNonce, ex);
            }
            // Asn1TimeStampResponse keeps the full DER reply that GetTimestampRespInstance decodes
            // later; TimestampSigningCertificate may be null when verification was skipped.
            return new ExternalTimestampResponse
            {
                TimestampSigningCertificate = timeServerSigningCertificate,
                ServerUri = serverUri.ToString(),
                Status = response.Status,
                GeneratedTime = response.TimeStampToken.TimeStampInfo.GenTime,
                Asn1TimeStampResponse = response.GetEncoded(),
                HashedMessage = response.TimeStampToken.TimeStampInfo.TstInfo.MessageImprint.GetHashedMessage(),
                StatusString = response.GetStatusString()
            };
        }

        private bool CompareBytes(byte[] left, byte[] right)
        {
            if (left == null || right == null)
                return false;
            return ArrayUtilities.ArraysEqual(left, right);
        }
    }
}
