/*
 * Decides whether certificates in a signature's chains are revoked, using CRLs and OCSP responses
 * that are downloaded, parsed from raw bytes or read from a document's stored validation data.
 * Extension readers pull CRL and OCSP URLs from certificates, and the status methods turn a CRL or
 * response into Good, Revoked or Unknown plus a next-update time. HasRelevantRevocationInformation
 * completes the signing and timestamp chains and matches data to their certificates through
 * HasValidRevocationInformation. It then checks the signer chains of the chosen responses through
 * CheckOcspCertificateChain. Lists of relevant responses and CRLs are passed down and filled as
 * they go, and in update mode they are written back into the verification result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Cms;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Ocsp;
using Org.BouncyCastle.X509;
using quateza.Sdk.Certificate;
using quateza.Sdk.Signing.Common.Verification;
namespace quateza.Sdk.Signing.Certificates
{
    public static class CertificateRevocationChecker
    {
        public static byte[] DownloadCrl(string crlDistributionPoint, int timeout, IWebProxy proxy)
        {
            // Only the first element of the fetcher's result is returned, and any further items it
            // yields are dropped.
            return CertificateFetcher.FetchCertificates(crlDistributionPoint, timeout, proxy)[0];
        }
        public static X509Crl ParseCrl(byte[] rawCrl)
        {
            X509CrlParser p = new X509CrlParser();
            return p.ReadCrl(rawCrl);
        }
        public static CertificateStatus GetCertificateStatus(CertificateHelper certificate, CertificateHelper rootCertificate, X509Crl crl, bool checkSignature, out DateTime? validUntil)
        {
            if (certificate == null)
                throw new ArgumentException("Certificate must not be null!");
            if (checkSignature)
            {
                if (rootCertificate == null)
                    throw new ArgumentException("RootCertificate must not be null if checkSignature is set true!");
                // Verify throws when the CRL's signature doesn't match the issuer's key, so in
                // this mode the lookup below never runs on a CRL that failed verification. With
                // checkSignature false, rootCertificate may be null and the CRL is used as given.
                crl.Verify(rootCertificate.X509CertificateBc.GetPublicKey());
            }
            validUntil = null;
            // NextUpdate is optional in a CRL, so validUntil stays null when the list doesn't
            // state when its successor is due.
            if (crl.NextUpdate != null)
                validUntil = (DateTime)crl.NextUpdate;
            if (!crl.IsRevoked(certificate.X509CertificateBc))
                return CertificateStatus.Good;
            else
                return CertificateStatus.Revoked;
        }
        public static List<string> GetCrlDistributionPoints(CertificateHelper certificate)
        {
            List<string> crlDistributionPoints = new List<string>();
            // GetExtensionValue gives the extension wrapped in an OCTET STRING, or null when the
            // certificate names no CRL distribution points; in that case an empty list comes back.
            Asn1OctetString crlDistributionPointsExtension = certificate.X509CertificateBc.GetExtensionValue(X509Extensions.CrlDistributionPoints);
            if (crlDistributionPointsExtension == null)
                return crlDistributionPoints;
            // The octets hold the DER-encoded distribution-point sequence, so a second ASN.1 read
            // is needed to reach the structure.
            using (var stream = new Asn1InputStream(crlDistributionPointsExtension.GetOctets()))
            {
                CrlDistPoint crlDistributionPointsBc = CrlDistPoint.GetInstance(stream.ReadObject());
                foreach (DistributionPoint crlDistributionPoint in crlDistributionPointsBc.GetDistributionPoints())
                {
                    // Only points given as a full name are read; points named relative to the CRL
                    // issuer, or with no name at all, are skipped.
                    if (crlDistributionPoint.DistributionPointName != null && crlDistributionPoint.DistributionPointName.PointType == DistributionPointName.FullName)
                    {
                        foreach (GeneralName distributionPointName in GeneralNames.GetInstance(crlDistributionPoint.DistributionPointName.Name).GetNames())
                        {
                            // Of the general names in a full name, only URIs are kept. For
                            // example, a full name holding one URI and one directory name adds
                            // just the URI.
                            if (distributionPointName.TagNo == GeneralName.UniformResourceIdentifier)
                            {
                                string distributionPointHttp = DerIA5String.GetInstance(distributionPointName.Name).GetString();
                                crlDistributionPoints.Add(distributionPointHttp);
                            }
                        }
                    }
                }
            }
            return crlDistributionPoints;
        }
        public static byte[] DownloadOcsp(CertificateHelper certificate, CertificateHelper rootCertificate, string ocspDistributionPoint, int timeout, IWebProxy proxy)
        {
            if (certificate == null)
                throw new ArgumentException("Certificate must not be null!");
            if (rootCertificate == null)
                throw new ArgumentException("RootCertificate must not be null if checkSignature is set true!");
            // The issuer certificate goes along with the target because an OCSP request identifies
            // a certificate through its issuer's name and key together with its own serial number.
            return OcspClient.FetchOcspResponse(ocspDistributionPoint, timeout, proxy, certificate.X509CertificateBc, rootCertificate.X509CertificateBc);
        }
        public static OcspResp ParseOcsp(byte[] rawOcsp)
        {
            OcspResp ocsp = new OcspResp(rawOcsp);
            return ocsp;
        }
        public static void ParseRevocationInformation(byte[] revocationInformation, List<OcspResp> ocsps, List<X509Crl> crls)
        {
            X509Crl crl = null;
            OcspResp ocsp = null;
            try
            {
                // Each blob is first tried as a bare DER CertificateList. Any exception from that
                // attempt, whatever its cause, sends the bytes to the OCSP branch instead.
                crl = new X509Crl(CertificateList.GetInstance(revocationInformation));
                crls.Add(crl);
            }
            catch (Exception)
            {
                // The fallback expects an OtherRevocationInfoFormat wrapper, as CMS uses for
                // non-CRL revocation data, and re-encodes its Info field as the OCSP response. If
                // this parse also fails, the exception leaves the method and neither list is
                // changed.
                ocsp = new OcspResp(OtherRevocationInfoFormat.GetInstance(Asn1Object.FromByteArray(revocationInformation)).Info.GetEncoded());
                ocsps.Add(ocsp);
            }
        }
        public static CertificateStatus GetCertificateStatus(OcspResp ocsp, out DateTime? validUntil)
        {
            // This is the response-level code, and only Successful carries a body to read. Any
            // other code, for example 3 for TryLater, throws with that number in the message.
            if (ocsp.Status != (int)OcspResponseStatus.Successful)
                throw new ApplicationException(string.Format("Could not verify certificate. Ocsp response status code {0}.", ocsp.Status));
            // The cast assumes the basic response type; any other response type raises an
            // InvalidCastException.
            BasicOcspResp basicResponse = (BasicOcspResp)ocsp.GetResponseObject();
            // Exactly one SingleResp is required, because the status read below must belong to one
            // certificate. A response covering two certificates throws rather than picking one of
            // them.
            if (basicResponse.Responses.Length != 1)
                throw new ApplicationException(string.Format("Ocsp response should only contain one response but contained {0}", basicResponse.Responses.Length));
            SingleResp singleCertificateResponse = basicResponse.Responses[0];
            validUntil = null;
            if (singleCertificateResponse.NextUpdate != null)
                validUntil = (DateTime)singleCertificateResponse.NextUpdate;
            object status = singleCertificateResponse.GetCertStatus();
            // Good is matched by equality with the library's constant, while revoked and unknown
            // are told apart by the runtime type of the status object; any other object throws.
            if (status == Org.BouncyCastle.Ocsp.CertificateStatus.Good)
                return CertificateStatus.Good;
            else if (status is RevokedStatus)
                return CertificateStatus.Revoked;
            else if (status is UnknownStatus)
                return CertificateStatus.Unknown;
            else
                throw new ApplicationException("Certificate status could not be read.");
        }
        public static List<X509Certificate2> GetOcspSigningCertificateChain(OcspResp ocsp)
        {
            if (ocsp.Status != (int)OcspResponseStatus.Successful)
                throw new ApplicationException(string.Format("Could not verify certificate. Ocsp response status code {0}.", ocsp.Status));
            List<X509Certificate2> certificateChain = new List<X509Certificate2>();
            Org.BouncyCastle.X509.X509Certificate[] signingCertParsed;
            BasicOcspResp basicResponse = (BasicOcspResp)ocsp.GetResponseObject();
            signingCertParsed = basicResponse.GetCerts();
            // Without embedded certificates the responder's certificate isn't in the response, so
            // an empty list is returned and no signature check happens here.
            if (signingCertParsed == null || signingCertParsed.Length < 1)
                return certificateChain;
            { 
                foreach (Org.BouncyCastle.X509.X509Certificate cert in signingCertParsed)
                {
                    // Each embedded certificate is re-encoded and parsed into the platform type so
                    // that the shared chain builder can order them.
                    certificateChain.Add(CertificateHelper.ParseCertificate(cert.GetEncoded()));
                }
                LinkedList<X509Certificate2> certificateChainLinked = CertificateHelper.BuildCertificateChain(certificateChain);
                // The first entry of the ordered chain is taken as the responder, and its key must
                // verify the response signature or the method throws. The returned list keeps that
                // order, with the signer first.
                if (!basicResponse.Verify(new CertificateHelper(certificateChainLinked.First.Value).X509CertificateBc.GetPublicKey()))
                    throw new ApplicationException("In Ocsp response provided certificate chain and Ocsp response signature do not match.");
                return certificateChainLinked.ToList();
            }
        }
        public static List<string> GetOcspDistributionPoints(CertificateHelper certificate)
        {
            List<string> ocspDistributionPoints = new List<string>();
            Asn1OctetString authorityInfoAccessExtension = certificate.X509CertificateBc.GetExtensionValue(X509Extensions.AuthorityInfoAccess);
            // Without an Authority Information Access extension the certificate names no OCSP
            // responder, and an empty list is returned.
            if (authorityInfoAccessExtension == null)
                return ocspDistributionPoints;
            using (var stream = new Asn1InputStream(authorityInfoAccessExtension.GetOctets()))
            {
                AuthorityInformationAccess authorityInfoAccessBc = AuthorityInformationAccess.GetInstance(stream.ReadObject());
                foreach (AccessDescription distributionPoint in authorityInfoAccessBc.GetAccessDescriptions())
                {
                    // An entry is kept only when its access method is OCSP and its location is a
                    // URI. caIssuers entries, non-URI locations and null parts are skipped.
                    if (distributionPoint != null && distributionPoint.AccessLocation != null && distributionPoint.AccessLocation.Name != null && distributionPoint.AccessLocation.TagNo == GeneralName.UniformResourceIdentifier &&
                        distributionPoint.AccessMethod.Equals(X509ObjectIdentifiers.OcspAccessMethod))
                    {
                        string distributionPointHttp = DerIA5String.GetInstance(distributionPoint.AccessLocation.Name).GetString();
                        ocspDistributionPoints.Add(distributionPointHttp);
                    }
                }
            }
            return ocspDistributionPoints;
        }
        private static bool HasValidRevocationInformationForCertificate(CertificateHelper certificate, CertificateHelper rootCertificate, List<OcspResp> ocsps, List<X509Crl> crls, List<OcspResp> relevantOcsps, List<X509Crl> relevantCrls)
        {
            // A self-signed certificate passes without any revocation data and adds nothing to the
            // relevant lists, which is what lets the last certificate of a complete chain pass.
            if (certificate.IsSelfSigned())
                return true;
            OcspResp ocsp = null;
            bool hasValidRevocationInfo = false;
            // OCSP is tried before CRLs. The first response that is about this certificate, passes
            // the signer gate and reports Good is recorded and ends the search. A Revoked or
            // Unknown response is passed over, so a later Good one can still count.
            foreach (OcspResp currentOcsp in ocsps)
            {
                ocsp = currentOcsp;
                if (!certificate.IsOcspResponseForThisCertificate(ocsp))
                    continue;
                // When the response embeds no certificates this demands a signature by the issuer;
                // when it embeds certificates, the signer is checked later in
                // GetOcspSigningCertificateChain.
                if (!IsOcspSignedByIssuerWhenNoCertificates(ocsp, rootCertificate))
                    continue;
                if (GetCertificateStatus(ocsp, out DateTime? validUntil) == CertificateStatus.Good)
                {
                    relevantOcsps.Add(ocsp);
                    hasValidRevocationInfo = true;
                    return hasValidRevocationInfo;
                }
            }
            // CRL matching needs the issuer, so for the last entry of a chain that isn't
            // self-signed only OCSP can satisfy the certificate. Only the first matching CRL is
            // recorded.
            if (rootCertificate != null)
            {
                foreach (X509Crl crl in crls)
                {
                    if (certificate.IsCrlForThisCertificate(crl, rootCertificate))
                    {
                        relevantCrls.Add(crl);
                        hasValidRevocationInfo = true;
                        break;
                    }
                }
            }
            return hasValidRevocationInfo;
        }
        public static bool HasRelevantRevocationInformation(Common.Verification.IVerificationResult pdfVerificationResult, List<X509Certificate2> certificateList, List<OcspResp> ocsps, List<X509Crl> crls, bool updateVerifyResult = false)
        {
            // A fresh LongTermValidationInformation replaces any earlier one, so after an update
            // it holds only what this run collects.
            if (updateVerifyResult)
                pdfVerificationResult.LongTermValidationInformation = new LongTermValidationInformation();
            List<OcspResp> relevantOcsp = new List<OcspResp>();
            List<X509Crl> relevantCrls = new List<X509Crl>();
            bool addedPossibleRootCertificates = false;

            CertificateHelper signingCertificate = new CertificateHelper(pdfVerificationResult.SigningCertificateInformation.ValidatedCertificate);
            // The signing certificate's chain is completed from the supplied candidates. If the
            // chain is incomplete, a plain check fails at once, while an update run keeps
            // collecting data and only notes that the final answer must be false.
            var completeCertificateChain = signingCertificate.GetCompleteCertificateChain(certificateList, out var chainComplete);
            if (!chainComplete)
            {
                if (!updateVerifyResult)
                    return false;
                else
                    addedPossibleRootCertificates = true;
            }

            // Stays empty when there is no timestamp signer. HasValidRevocationInformation then
            // loops over nothing and returns true, so a missing timestamp never fails the check.
            var timeTrustCertificateChain = new List<CertificateHelper>();
            if (pdfVerificationResult.TimeTrustState?.TimeServerSigningCertificate != null)
            {
                timeTrustCertificateChain = new CertificateHelper(pdfVerificationResult.TimeTrustState.TimeServerSigningCertificate).GetCompleteCertificateChain(certificateList, out chainComplete);
                if (!chainComplete)
                {
                    if (!updateVerifyResult)
                        return false;
                    else
                        addedPossibleRootCertificates = true;
                }
            }
            List<X509Crl> additionalCrls = new List<X509Crl>();
            // Both chains feed the same lists: matched OCSP responses go into relevantOcsp for the
            // signer checks below, and matched CRLs go into additionalCrls for the output.
            bool hasRevocationInfoSigningCert = HasValidRevocationInformation(completeCertificateChain, ocsps, crls, relevantOcsp, additionalCrls);     /* CrlOrOcspForThisCertificate */
            bool hasRevocationInfoTimeTrust = HasValidRevocationInformation(timeTrustCertificateChain, ocsps, crls, relevantOcsp, additionalCrls);         /* CrlOrOcspForThisCertificate */

            bool hasRevocationInfoForOcspResps = true;
            // relevantOcsp grows while CheckOcspCertificateChain runs: it adds the responses found
            // inside the recursion, and the index loop also visits and stores them.
            for (int ocspIndex = 0; ocspIndex < relevantOcsp.Count; ocspIndex++)
            {
                OcspResp eachOcsp = relevantOcsp[ocspIndex];
                List<CertificateHelper> relevantRootCertificatesOcsp = new List<CertificateHelper>();
                // Once one response fails, && skips CheckOcspCertificateChain for the rest. Their
                // signer certificates are then not collected, though each response is still
                // written out in update mode.
                hasRevocationInfoForOcspResps = hasRevocationInfoForOcspResps && CheckOcspCertificateChain(eachOcsp, ocsps, crls, relevantOcsp, additionalCrls, relevantRootCertificatesOcsp, certificateList);
                if (updateVerifyResult)
                {
                    pdfVerificationResult.LongTermValidationInformation.OcspResponses.Add(eachOcsp.GetEncoded());
                    foreach (var eachCert in relevantRootCertificatesOcsp)
                        AddCertificateIfNotAlreadyInList(pdfVerificationResult.LongTermValidationInformation.Certificates, eachCert.X509Certificate);
                }
            }
            if (updateVerifyResult)
            {
                foreach (var eachCrl in additionalCrls)
                {
                    pdfVerificationResult.LongTermValidationInformation.Crls.Add(eachCrl.GetEncoded());
                }
                foreach (var eachCert in completeCertificateChain)
                {
                    AddCertificateIfNotAlreadyInList(pdfVerificationResult.LongTermValidationInformation.Certificates, eachCert.X509Certificate);
                    // Every chain certificate goes into the stored certificates, but the result's
                    // root chain gets only those other than the signing certificate, each once.
                    if (!pdfVerificationResult.SigningCertificateInformation.ValidatedCertificate.Equals(eachCert.X509Certificate) &&
                        !pdfVerificationResult.SigningCertificateInformation.RootCertificateChain.Contains(eachCert.X509Certificate))
                        pdfVerificationResult.SigningCertificateInformation.RootCertificateChain.Add(eachCert.X509Certificate);
                }
                if (pdfVerificationResult.TimeTrustState?.TimeServerSigningCertificate != null)
                    foreach (var eachCert in timeTrustCertificateChain)
                    {
                        AddCertificateIfNotAlreadyInList(pdfVerificationResult.LongTermValidationInformation.Certificates, eachCert.X509Certificate);
                        if (!pdfVerificationResult.TimeTrustState.TimeServerSigningCertificate.Equals(eachCert.X509Certificate) &&
                            !pdfVerificationResult.TimeTrustState.RootCertificateChain.Contains(eachCert.X509Certificate))
                            pdfVerificationResult.TimeTrustState.RootCertificateChain.Add(eachCert.X509Certificate);
                    }
            }
            // Missing revocation data fails the check first. Otherwise the result is true only
            // when both chains were complete, so an update run over an incomplete chain still
            // returns false after saving what it found.
            if (!hasRevocationInfoSigningCert || !hasRevocationInfoTimeTrust || !hasRevocationInfoForOcspResps)
                return false;

            return !addedPossibleRootCertificates;
        }

        private static bool IsOcspSignedByIssuerWhenNoCertificates(OcspResp ocsp, CertificateHelper issuerCertificate)
        {
            // A response that isn't Successful has no signature to check, so it passes this gate,
            // and GetCertificateStatus then throws on its status code.
            if (ocsp.Status != (int)OcspResponseStatus.Successful)
                return true;
            BasicOcspResp basicResponse = (BasicOcspResp)ocsp.GetResponseObject();
            Org.BouncyCastle.X509.X509Certificate[] embeddedCerts = basicResponse.GetCerts();
            // Embedded certificates mean the signer is named in the response and checked
            // elsewhere, so this gate only covers responses signed directly by the issuer.
            if (embeddedCerts != null && embeddedCerts.Length > 0)
                return true;
            if (issuerCertificate == null)
                return false;
            try
            {
                // A signature mismatch comes back as false, and an OcspException raised inside the
                // library is also mapped to false.
                return basicResponse.Verify(issuerCertificate.X509CertificateBc.GetPublicKey());
            }
            catch (OcspException)
            {
                return false;
            }
        }

        private static void AddCertificateIfNotAlreadyInList(List<X509Certificate2> certificateList, X509Certificate2 potentialRootCertificate)
        {
            // X509Certificate equality compares issuer and serial number, so two objects for the
            // same certificate count as one entry.
            if (!certificateList.Contains(potentialRootCertificate))
                certificateList.Add(potentialRootCertificate);
        }

        public static void AddRevocationInformationFromDssDictionary(
            IVerificationResult verifyResult,
            LongTermValidationInformation dssFromFile)
        {
            // Without a DSS dictionary there is nothing to add, and the verification result is
            // left unchanged.
            if (dssFromFile == null)
                return;
            // The candidate issuer certificates are the result's current root chain, when present,
            // plus every certificate stored in the DSS.
            var verificationDataCerts = new List<X509Certificate2>();
            if (verifyResult.SigningCertificateInformation.RootCertificateChain != null)
                verificationDataCerts.AddRange(verifyResult.SigningCertificateInformation.RootCertificateChain);
            verificationDataCerts.AddRange(dssFromFile.Certificates);

            var ocsps = new List<OcspResp>();
            var crls = new List<X509Crl>();

            // Revocation data embedded with the signature and data from the DSS go into the same
            // lists, so either source can satisfy a certificate.
            ParseRevocationInformation(verifyResult, ocsps, crls);
            ParseRevocationInformation(dssFromFile, ocsps, crls);


            // This runs in update mode for its side effects: the result's long-term validation
            // data and root chains are rebuilt from what matches, and the returned flag is
            // dropped.
            HasRelevantRevocationInformation(verifyResult, verificationDataCerts, ocsps, crls, true);

        }

        public static void ParseRevocationInformation(IVerificationResult verificationResult, List<OcspResp> ocsps, List<X509Crl> crls)
        {
            foreach (var revocationInformation in verificationResult.SigningCertificateInformation.RevocationInformationStoredInDocument)
            {
                ParseRevocationInformation(revocationInformation, ocsps, crls);
            }
        }

        public static void ParseRevocationInformation(LongTermValidationInformation longTermValidationInformation, List<OcspResp> ocsps, List<X509Crl> crls)
        {
            foreach (var ocspEncoded in longTermValidationInformation.OcspResponses)
            {
                // These entries are already split by type, so each goes straight to its own parser
                // with no fallback between formats.
                ocsps.Add(ParseOcsp(ocspEncoded));
            }
            foreach (var crlEncoded in longTermValidationInformation.Crls)
            {
                crls.Add(ParseCrl(crlEncoded));
            }
        }

        public static bool HasValidRevocationInformation(List<CertificateHelper> certificateChain, List<OcspResp> ocsps, List<X509Crl> crls, List<OcspResp> relevantOcsps, List<X509Crl> relevantCrls, bool exitOnFailure = true)
        {
            CertificateHelper rootCertificate;
            bool hasOverallRevocationInformation = false;
            // The chain must run from leaf to root, because each certificate's issuer is taken to
            // be the next entry and the last one gets none. For example, with [leaf, intermediate,
            // root] the leaf is checked against the intermediate, the intermediate against the
            // root, and the self-signed root passes on its own.
            for (int index = 0; index < certificateChain.Count; index++)
            {
                CertificateHelper certificate = certificateChain[index];
                if (index + 1 >= certificateChain.Count)
                    rootCertificate = null;
                else
                    rootCertificate = certificateChain[index + 1];
                if (!HasValidRevocationInformationForCertificate(certificate, rootCertificate, ocsps, crls, relevantOcsps, relevantCrls))
                {
                    // With exitOnFailure false the loop still visits every certificate, so
                    // matching data keeps being collected, but the result is false if any
                    // certificate failed. An empty chain returns true.
                    if (exitOnFailure)
                        return false;
                    else
                        hasOverallRevocationInformation = true;
                }
            }
            return !hasOverallRevocationInformation;
        }
        /// <summary>
        /// Checks the revocation status of the certificates that signed an OCSP response, recursing
        /// into the OCSP responses used for them, which it adds to relevantOcsps. Responses already
        /// in relevantOcsps are not checked again; a response met again on the way down fails,
        /// which stops the loop when responders vouch for each other.
        /// </summary>
        public static bool CheckOcspCertificateChain(OcspResp ocsp, List<OcspResp> ocsps, List<X509Crl> crls, List<OcspResp> relevantOcsps, List<X509Crl> relevantCrls, List<CertificateHelper> relevantRootCertificates, List<X509Certificate2> possibleRootCertificates)
            => CheckOcspCertificateChain(ocsp, ocsps, crls, relevantOcsps, relevantCrls, relevantRootCertificates, possibleRootCertificates, new HashSet<OcspResp>());

        private static bool CheckOcspCertificateChain(OcspResp ocsp, List<OcspResp> ocsps, List<X509Crl> crls, List<OcspResp> relevantOcsps, List<X509Crl> relevantCrls, List<CertificateHelper> relevantRootCertificates, List<X509Certificate2> possibleRootCertificates, HashSet<OcspResp> visited)
        {
            // Throws when the response status isn't Successful or when the embedded chain fails to
            // verify the response signature.
            List<X509Certificate2> certificateChain = GetOcspSigningCertificateChain(ocsp);
            if (certificateChain == null || certificateChain.Count < 1)
            {
                /* No certificate chain - Nothing to check. */
                return true;
            } 
            // The first entry is the certificate whose key verified the response in
            // GetOcspSigningCertificateChain.
            CertificateHelper directOcspSigner = new CertificateHelper(certificateChain[0]);
            if (directOcspSigner.HasOcspNoCheckFlagSet())
            {
                /* No further validation to do - the OcspNoCheckFlag has been set. */
                relevantRootCertificates.Add(directOcspSigner);
                return true;
            }
            /* Certificates needed for signature validation of ocsp responses. */
            var completeCertificateChain = directOcspSigner.GetCompleteCertificateChain(certificateChain.Concat(possibleRootCertificates).ToList(), out var chainComplete);
            List<OcspResp> certOcsps = new List<OcspResp>();
            List<X509Crl> certCrls = new List<X509Crl>();
            // Data for the responder's own chain is gathered into local lists, so nothing reaches
            // the caller's lists when this chain lacks revocation data.
            bool hasRevocationInfo = HasValidRevocationInformation( completeCertificateChain, ocsps, crls, certOcsps, certCrls, true);
            
            // Also fails when nothing was gathered. A chain made only of self-signed certificates
            // passes HasValidRevocationInformation yet adds no data, so it is rejected here.
            if (!hasRevocationInfo || (certOcsps.Count == 0 && certCrls.Count == 0))
                return false;
            // The chain's certificates are reported to the caller before the cycle check, so they
            // are added even when that check then fails.
            relevantRootCertificates.AddRange(completeCertificateChain);
            // visited holds the responses on the current path down, so meeting this one again
            // means responders vouch for each other in a loop.
            if (!visited.Add(ocsp))
                return false;
            // A response already in relevantOcsps is accepted without descending, because the
            // caller's loop checks it on its own; && stops further recursion after the first
            // failure.
            foreach (var eachOcsp in certOcsps)
                hasRevocationInfo = hasRevocationInfo && (relevantOcsps.Contains(eachOcsp) || CheckOcspCertificateChain(eachOcsp, ocsps, crls, relevantOcsps, relevantCrls, relevantRootCertificates, possibleRootCertificates, visited));
            // Removing the entry on the way back up lets the same response be checked again on a
            // separate branch without counting as a cycle.
            visited.Remove(ocsp);
            // New responses are merged after the recursion, so the index loop in
            // HasRelevantRevocationInformation reaches them later. CRLs are merged without
            // duplicates in the same way.
            foreach (var eachOcsp in certOcsps)
            {
                if (!relevantOcsps.Contains(eachOcsp))
                    relevantOcsps.Add(eachOcsp);
            }
            foreach(var crl in certCrls)
            {
                if (!relevantCrls.Contains(crl))
                    relevantCrls.Add(crl);
            }

            return hasRevocationInfo;
        }

        /// <summary>
        /// The numbers follow the OCSP responseStatus codes, which leave 4 unassigned, so
        /// SigRequired is pinned to 5 and Unauthorized follows as 6. Values are compared by casting
        /// to int against OcspResp.Status.
        /// </summary>
        public enum OcspResponseStatus
        {
            Successful = 0,
            MalformedRequest,
            InternalError,
            TryLater,
            SigRequired = 5,
            Unauthorized
        }

        /// <summary>
        /// The SDK's own status type, separate from the library's OCSP status classes that
        /// GetCertificateStatus maps onto it.
        /// </summary>
        public enum CertificateStatus
        {
            Good = 0,
            Revoked,
            Unknown
        }
    }
}
