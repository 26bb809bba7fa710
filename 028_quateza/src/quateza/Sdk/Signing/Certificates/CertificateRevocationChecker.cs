/*
 * Finds, fetches and evaluates revocation evidence for X.509 certificates with BouncyCastle. It
 * reads CRL and OCSP URLs from certificate extensions, parses CRLs and OCSP responses, and maps
 * them to a Good, Revoked or Unknown status. The chain methods pair each certificate with the next
 * one as its issuer and keep the first CRL or OCSP response that shows it unrevoked. They then
 * recursively check the certificates that signed each chosen OCSP response.
 * HasRelevantRevocationInformation runs this for a verification result and, on request, rebuilds
 * its long-term validation data from the evidence that was used; the lists passed in are filled in
 * place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Cms;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.X509;
using Org.BouncyCastle.Ocsp;
using quateza.Sdk.Signing.Common.Verification;
using quateza.Sdk.Utilities.Certificates;
using BouncyCertificateStatus = Org.BouncyCastle.Ocsp.CertificateStatus;

namespace quateza.Sdk.Signing.Certificates
{
  public static class CertificateRevocationChecker
  {
    //===================================== CRLs =====================================================================
    public static byte[] DownloadCrl(string crlDistributionPoint, int timeout, IWebProxy proxy)
    {
      // Only the first entry returned by the loader is used.
      return RemoteDataLoader.LoadBytesFromUrlOrLdap(crlDistributionPoint, timeout, proxy)[0];
    }

    public static X509Crl ParseCrl(byte[] rawCrl)
    {
      var parser = new X509CrlParser();
      // Parsing does not check the CRL's signature; GetCertificateStatus does that when
      // checkSignature is set.
      return parser.ReadCrl(rawCrl);
    }

    /// <summary>
    /// Reports whether the certificate is listed in the CRL; rootCertificate is the certificate
    /// whose key must have signed the CRL, and it is required only when checkSignature is true.
    /// validUntil receives the CRL's NextUpdate, or null when the CRL has none.
    /// </summary>
    public static CertificateStatus GetCertificateStatus(CertificateHelper certificate, CertificateHelper rootCertificate, X509Crl crl, bool checkSignature, out DateTime? validUntil)
    {
      if (certificate == null)
      {
        throw new ArgumentException(Resources.Exceptions.Message_CertificatesNotStoredInCollection);
      }
      if (checkSignature == true)
      {
        if (rootCertificate == null)
        {
          throw new ArgumentException(Resources.Exceptions.Message_RootCertificateNeededToValidateCrl);
        }
        // BouncyCastle's Verify throws when the signature does not match, so a CRL with a bad
        // signature ends the call with an exception instead of returning a status.
        crl.Verify(rootCertificate.X509CertificateBc.GetPublicKey());
      }

      validUntil = null;
      if (crl.NextUpdate != null)
      {
        validUntil = crl.NextUpdate.Value;
      }
      // This compares only the certificate against the revoked entries; it does not compare the
      // CRL's issuer with the certificate's issuer.
      if (!crl.IsRevoked(certificate.X509CertificateBc))
      {
        return CertificateStatus.Good;
      }
      else
      {
        return CertificateStatus.Revoked;
      }
    }

    //==================================== OCSPs =====================================================================
    public static List<string> GetCrlDistributionPoints(CertificateHelper certificate)
    {
      List<string> string_list = new List<string>();

      var extValue = certificate.X509CertificateBc.GetExtensionValue(X509Extensions.CrlDistributionPoints);
      if (extValue == null)
      {
        return string_list;
      }

      // The extension value is an OCTET STRING that wraps the DER-encoded extension, so its octets
      // are parsed again to get the CRLDistributionPoints structure.
      using (var asn1_input_stream = new Asn1InputStream(extValue.GetOctets()))
      {
        var crl_dist_point = CrlDistPoint.GetInstance(asn1_input_stream.ReadObject());
        foreach (var dist_point in crl_dist_point.GetDistributionPoints())
        {
          if (dist_point.DistributionPointName != null && dist_point.DistributionPointName.PointType == DistributionPointName.FullName)
          {
            foreach (var gen_name in GeneralNames.GetInstance(dist_point.DistributionPointName.Name).GetNames())
            {
              // GeneralName.uniformResourceIdentifier = 6.
              if (gen_name.TagNo == GeneralName.UniformResourceIdentifier)
              {
                // A URI general name is encoded as an IA5String, which is why it is read that way.
                string string_value = DerIA5String.GetInstance(gen_name.Name).GetString();
                string_list.Add(string_value);
              }
            }
          }
        }
      }
      return string_list;
    }

    /// <summary>
    /// The issuer certificate is required because an OCSP request identifies the certificate
    /// together with its issuer, not by its own serial number alone.
    /// </summary>
    public static byte[] DownloadOcsp(CertificateHelper certificate, CertificateHelper rootCertificate, string ocspDistributionPoint, int timeout, IWebProxy proxy)
    {
      if (certificate == null)
      {
        throw new ArgumentException(Resources.Exceptions.Message_CertificatesNotStoredInCollection);
      }
      if (rootCertificate == null)
      {
        throw new ArgumentException(Resources.Exceptions.Message_RootCertificateNeededToValidateOcspResponse);
      }
      return OcspClient.SendOcspRequest(ocspDistributionPoint, timeout, proxy, certificate.X509CertificateBc, rootCertificate.X509CertificateBc);
    }

    public static OcspResp ParseOcsp(byte[] rawOcsp)
    {
      // The constructor decodes the bytes at once, so malformed input throws here.
      return new OcspResp(rawOcsp);
    }

    /// <summary>
    /// Each blob is first tried as a CRL. On any failure it is read as the CMS "other" revocation
    /// choice: a tagged OtherRevocationInfoFormat whose Info holds the encoded OCSP response. If
    /// that parse also fails, the exception leaves this method and neither list changes.
    /// </summary>
    public static void ParseRevocationInformation(byte[] revocationInformation, List<OcspResp> ocsps, List<X509Crl> crls)
    {
      try
      {
        var crl = new X509Crl(CertificateList.GetInstance(revocationInformation));
        crls.Add(crl);
      }
      catch (Exception)
      {
        var ocsp = new OcspResp(
          OtherRevocationInfoFormat.GetInstance(((DerTaggedObject)Asn1Object.FromByteArray(revocationInformation)).obj).Info.GetEncoded()
        );
        ocsps.Add(ocsp);
      }
    }

    /// <summary>
    /// These values are compared with the integer OcspResp.Status, so they must match the
    /// protocol's response status codes.
    /// </summary>
    public enum OcspResponseStatus
    {
      Successful = 0,
      MalformedRequest = 1,
      InternalError = 2,
      TryLater = 3,
      SigRequired = 5,
      Unauthorized = 6
    }

    public enum CertificateStatus
    {
      Good,
      Revoked,
      Unknown
    }

    /// <summary>
    /// Accepts only a successful response that carries exactly one single response; a response
    /// covering several certificates throws instead of picking one. validUntil receives that
    /// response's NextUpdate, or null when none is given.
    /// </summary>
    public static CertificateStatus GetCertificateStatus(OcspResp ocsp, out DateTime? validUntil)
    {
      if (ocsp.Status != (int)OcspResponseStatus.Successful)
      {
        throw new ApplicationException(string.Format(Resources.Exceptions.Message_UnsuccessfulOcspResponse, ocsp.Status));
      }

      var basic_resp = (BasicOcspResp)ocsp.GetResponseObject();

      if (basic_resp.Responses.Length != 1)
      {
        throw new ApplicationException(string.Format(Resources.Exceptions.Message_InvalidNumberOfCertificatesInOcspResponse, basic_resp.Responses.Length));
      }

      var single_resp = basic_resp.Responses[0];

      validUntil = null;
      if (single_resp.NextUpdate != null)
      {
        validUntil = single_resp.NextUpdate.Value;
      }

      object cert_status = single_resp.GetCertStatus();
      // BouncyCastle represents the Good status as null, so this test is in effect a null check
      // and has to come before the type checks.
      if (cert_status == BouncyCertificateStatus.Good)
      {
        return CertificateStatus.Good;
      }
      else if (cert_status is RevokedStatus)
      {
        return CertificateStatus.Revoked;
      }
      else if (cert_status is UnknownStatus)
      {
        return CertificateStatus.Unknown;
      }

      throw new ApplicationException(Resources.Exceptions.Message_UnrecognizedCertificateStatus);
    }

    /// <summary>
    /// Returns the certificates embedded in a successful response, ordered as a chain by
    /// BuildCertificateChain, after checking that the first certificate of that chain signed the
    /// response. When the response carries no certificates, an empty list is returned and the
    /// signature is not checked.
    /// </summary>
    public static List<X509Certificate2> GetOcspSigningCertificateChain(OcspResp ocsp)
    {
      if (ocsp.Status != (int)OcspResponseStatus.Successful)
      {
        throw new ApplicationException(string.Format(Resources.Exceptions.Message_UnsuccessfulOcspResponse, ocsp.Status));
      }
      List<X509Certificate2> cert_list = new List<X509Certificate2>();
      Org.BouncyCastle.X509.X509Certificate[] cert_array;
      var basic_resp = (BasicOcspResp)ocsp.GetResponseObject();
      cert_array = basic_resp.GetCerts();
      if (cert_array == null || cert_array.Length < 1)
      {
        // There might be no certificates provided at all, and no chain was built
        return cert_list;
      }

      foreach (Org.BouncyCastle.X509.X509Certificate item in cert_array)
      {
        // EphemeralKeySet keeps any key material out of the persistent key store; only the public
        // certificates are needed here.
        cert_list.Add(CertificateHelper.ParseCertificate(item.GetEncoded(), null, X509KeyStorageFlags.EphemeralKeySet));
      }

      // The first entry of the built chain is treated as the responder whose key must verify the
      // response.
      var logicCertificateChain = CertificateHelper.BuildCertificateChain(cert_list);
      if (!basic_resp.Verify(
        new CertificateHelper(logicCertificateChain.First.Value).X509CertificateBc.GetPublicKey()))
      {
        throw new ApplicationException(Resources.Exceptions.Message_OcspSignatureIsNotValid);
      }

      return logicCertificateChain.ToList();
    }

    //==================================== OCSPs =====================================================================
    public static List<string> GetOcspDistributionPoints(CertificateHelper certificate)
    {
      List<string> string_list = new List<string>();

      var extValue = certificate.X509CertificateBc.GetExtensionValue(X509Extensions.AuthorityInfoAccess);
      if (extValue == null)
      {
        return string_list;
      }

      using (var asn1_input_stream = new Asn1InputStream(extValue.GetOctets()))
      {
        var authority_info_access = AuthorityInformationAccess.GetInstance(asn1_input_stream.ReadObject());
        foreach (var info_access in authority_info_access.GetAccessDescriptions())
        {
          // 6=uniformResourceIdentifier
          if (info_access != null && info_access.AccessLocation != null && info_access.AccessLocation.Name != null && info_access.AccessLocation.TagNo == GeneralName.UniformResourceIdentifier)
          {
            // X509ObjectIdentifiers.OcspAccessMethod = "1.3.6.1.5.5.7.48.1"
            if (info_access.AccessMethod.Equals(X509ObjectIdentifiers.OcspAccessMethod))
            {
              string string_value = DerIA5String.GetInstance(info_access.AccessLocation.Name).GetString();
              string_list.Add(string_value);
            }
          }
        }
      }
      return string_list;
    }

    //=========================== CHAIN CONSTRUCTION AND VALIDATION ===================================================
    private static bool AddRevocationInformation(CertificateHelper certificate, CertificateHelper root, List<OcspResp> ocsps, List<X509Crl> crls, List<OcspResp> relevantOcsps, List<X509Crl> relevantCrls)
    {
      // A self-signed certificate counts as covered even though no evidence is added.
      if (certificate.IsSelfSigned())
      {
        // We assume that there is no need to include a root certificate revocation information
        return true;
      }

      foreach (var ocsp in ocsps)
      {
        // Only responses about this certificate reach GetCertificateStatus. If such a response is
        // unsuccessful or holds several entries, the exception from GetCertificateStatus leaves
        // this method.
        if (certificate.IsOcspResponseForThisCertificate(ocsp) == false)
        {
          continue;
        }
        // With no issuer (the last certificate in a chain) a Good response is accepted without
        // checking who signed it. Revoked or Unknown responses are skipped, so a CRL can still
        // cover the certificate.
        if (GetCertificateStatus(ocsp, out DateTime? validUntil) == CertificateStatus.Good &&
            (root == null || IsOcspResponseSignedByIssuer(ocsp, root)))
        {
          relevantOcsps.Add(ocsp);
          return true;
        }
      }
      // The CRL path needs the issuer, so the last certificate of a chain can only be covered by
      // OCSP or by being self-signed.
      if (root != null)
      {
        foreach (var crl in crls)
        {
          if (certificate.IsCrlForThisCertificate(crl, root) && !crl.IsRevoked(certificate.X509CertificateBc))
          {
            relevantCrls.Add(crl);
            return true;
          }
        }
      }
      return false;
    }

    /// <summary>
    /// Accepts a response signed directly by the issuer's key, or by a delegated responder
    /// certificate that the issuer signed and that has the OCSP-signing extended key usage. Any
    /// exception during verification counts as "not this key" and is ignored.
    /// </summary>
    private static bool IsOcspResponseSignedByIssuer(OcspResp ocsp, CertificateHelper issuer)
    {
      var basicResp = ocsp.GetResponseObject() as BasicOcspResp;
      if (basicResp == null)
      {
        return false;
      }
      var issuerKey = issuer.X509CertificateBc.GetPublicKey();
      try
      {
        // If the direct check fails or throws, the embedded responder certificates are tried next.
        if (basicResp.Verify(issuerKey))
        {
          return true;
        }
      }
      catch (Exception)
      {
      }
      var responderCerts = basicResp.GetCerts();
      if (responderCerts == null)
      {
        return false;
      }
      foreach (var responderCert in responderCerts)
      {
        try
        {
          // Verify throws when the issuer did not sign this certificate; the catch below then
          // moves on to the next certificate.
          responderCert.Verify(issuerKey);
          var extendedKeyUsage = responderCert.GetExtendedKeyUsage();
          // Extended key usages are compared as dotted OID strings, so a responder without OCSP
          // signing is skipped even if it was issued by the issuer.
          if (extendedKeyUsage == null || !extendedKeyUsage.Cast<object>().Any(o => o.ToString() == KeyPurposeID.IdKPOcspSigning.Id))
          {
            continue;
          }
          if (basicResp.Verify(responderCert.GetPublicKey()))
          {
            return true;
          }
        }
        catch (Exception)
        {
        }
      }
      return false;
    }

    /// <summary>
    /// Returns true only when the signer chain and any timestamp chain are complete, every
    /// non-self-signed certificate in them has accepted evidence, and every OCSP response used has
    /// a valid responder chain. With updateVerifyResult, an incomplete chain does not stop the run,
    /// so evidence and certificates are still gathered, but the result is false.
    /// </summary>
    public static bool HasRelevantRevocationInformation(IVerificationResult pdfVerificationResult, List<X509Certificate2> certificateList, List<OcspResp> ocsps, List<X509Crl> crls, bool updateVerifyResult = false)
    {
      if (updateVerifyResult == true)
      {
        // Replaces any existing long-term validation data, so after this call it holds only what
        // this run finds.
        pdfVerificationResult.LongTermValidationInformation = new LongTermValidationInformation();
      }
      List<OcspResp> relevantOcspRespInformation = new List<OcspResp>();
      bool buildCompleteCertificateChain = false;

      CertificateHelper certificateFromSigner = new CertificateHelper(pdfVerificationResult.SigningCertificateInformation.ValidatedCertificate);

      //BUILD CERTIFICATE CHAIN.
      bool isCertificateChainComplete;
      List<CertificateHelper> certificateChain = certificateFromSigner.GetCompleteCertificateChain(certificateList, out isCertificateChainComplete);

      if (isCertificateChainComplete == false)
      {
        //Caution you may catch up having more certificateRevocationInformations than certificates 
        if (updateVerifyResult == false)
        {
          return false;
        }
        buildCompleteCertificateChain = true;
      }

      List<CertificateHelper> timeTrustCertificateChain = new List<CertificateHelper>();

      // Without a timestamp signing certificate the timestamp chain stays empty, and an empty
      // chain passes HasValidRevocationInformation.
      if (pdfVerificationResult.TimeTrustState?.TimeServerSigningCertificate != null)
      {
        var timeCertificate = new CertificateHelper(pdfVerificationResult.TimeTrustState.TimeServerSigningCertificate);

        timeTrustCertificateChain =
            timeCertificate.GetCompleteCertificateChain(
                certificateList,
                out isCertificateChainComplete);
        if (isCertificateChainComplete == false)
        {
          if (updateVerifyResult == false)
          {
            return false;
          }
          buildCompleteCertificateChain = true;
        }
      }

      // Go ahead an validate chain, even if one certificate is needed to complete the chain

      //VALIDATE LTV-information in certificate chain.
      List<X509Crl> relevantCrlRespInformation = new List<X509Crl>();
      // Both chains are always checked, and they share the relevant lists, so evidence for the
      // signer and the timestamp ends up together.
      bool validChain = HasValidRevocationInformation(certificateChain, ocsps, crls, relevantOcspRespInformation, relevantCrlRespInformation);
      bool timeTrustValidChain = HasValidRevocationInformation(timeTrustCertificateChain, ocsps, crls, relevantOcspRespInformation, relevantCrlRespInformation);

      // Check chain of ocsp responder certificates.
      bool ocspResponseCertificateChainIsValid = true;

      foreach (var ocsp in relevantOcspRespInformation)
      {
        var relevantOcspRootCertificates = new List<CertificateHelper>();
        // Because of &&, once one responder chain fails the later checks are skipped. Their
        // responder certificates are then not collected, but the responses themselves are still
        // recorded below.
        ocspResponseCertificateChainIsValid =
            ocspResponseCertificateChainIsValid &&
            CheckOcspCertificateChain(
            ocsp,
            ocsps,
            crls,
            relevantOcspRespInformation,
            relevantOcspRootCertificates);

        if (updateVerifyResult == true)
        {
          pdfVerificationResult.LongTermValidationInformation.OcspResponses.Add(ocsp.GetEncoded());
          foreach (var cert in relevantOcspRootCertificates)
          {
            // Contains uses the certificate's Equals, so a certificate already collected from
            // another chain is not added twice.
            AddCertificateToListOfCertificatesIfNecessary(pdfVerificationResult.LongTermValidationInformation.Certificates, cert.X509Certificate);
          }
        }
      }
      if (updateVerifyResult == true)
      {
        foreach (X509Crl crl in relevantCrlRespInformation)
        {
          pdfVerificationResult.LongTermValidationInformation.Crls.Add(crl.GetEncoded());
        }
        foreach (CertificateHelper cert in certificateChain)
        {
          AddCertificateToListOfCertificatesIfNecessary(pdfVerificationResult.LongTermValidationInformation.Certificates, cert.X509Certificate);
          // The signing certificate itself is kept out of RootCertificateChain; only the
          // certificates above it are added, each once.
          if (pdfVerificationResult.SigningCertificateInformation.ValidatedCertificate.Equals(cert.X509Certificate) == false &&
              pdfVerificationResult.SigningCertificateInformation.RootCertificateChain.Contains(cert.X509Certificate) == false)
          {
            pdfVerificationResult.SigningCertificateInformation.RootCertificateChain.Add(cert.X509Certificate);
          }
        }
        if (pdfVerificationResult.TimeTrustState?.TimeServerSigningCertificate != null)
        {
          foreach (CertificateHelper cert in timeTrustCertificateChain)
          {
            AddCertificateToListOfCertificatesIfNecessary(pdfVerificationResult.LongTermValidationInformation.Certificates, cert.X509Certificate);
            if (pdfVerificationResult.TimeTrustState.TimeServerSigningCertificate.Equals(cert.X509Certificate) == false &&
                pdfVerificationResult.TimeTrustState.RootCertificateChain.Contains(cert.X509Certificate) == false)
            {
              pdfVerificationResult.TimeTrustState.RootCertificateChain.Add(cert.X509Certificate);
            }
          }
        }
      }

      if (!validChain || !timeTrustValidChain || !ocspResponseCertificateChainIsValid)
      {
        return false;
      }
      // A chain that had to be accepted as incomplete under updateVerifyResult turns an otherwise
      // valid run into false.
      return (true && !buildCompleteCertificateChain);
    }

    private static void AddCertificateToListOfCertificatesIfNecessary(
        List<X509Certificate2> target,
        X509Certificate2 newCert)
    {
      if (target.Contains(newCert) == false)
      {
        target.Add(newCert);
      }
    }

    /// <summary>
    /// Combines the signer's known chain with the DSS certificates as a pool for chain building. It
    /// gathers revocation data from the document and from the DSS, then runs
    /// HasRelevantRevocationInformation in update mode. A null DSS leaves the result untouched.
    /// </summary>
    public static void AddRevocationInformationFromDssDictionary(
        IVerificationResult verifyResult,
        LongTermValidationInformation dssFromFile)
    {
      if (dssFromFile == null)
      {
        return;
      }

      List<X509Certificate2> certificateList = new List<X509Certificate2>();
      certificateList.AddRange(verifyResult.SigningCertificateInformation.RootCertificateChain);
      certificateList.AddRange(dssFromFile.Certificates);

      List<OcspResp> relevantOcspRespInformation = new List<OcspResp>();
      List<X509Crl> relevantCrlRespInformation = new List<X509Crl>();
      ParseRevocationInformation(verifyResult, relevantOcspRespInformation, relevantCrlRespInformation);
      ParseRevocationInformation(dssFromFile, relevantOcspRespInformation, relevantCrlRespInformation);

      // The boolean result is discarded; the call is made for the long-term validation data and
      // chains it writes into verifyResult.
      HasRelevantRevocationInformation(verifyResult, certificateList, relevantOcspRespInformation, relevantCrlRespInformation, true);
    }

    public static void ParseRevocationInformation(IVerificationResult verificationResult, List<OcspResp> ocsps, List<X509Crl> crls)
    {
      // Each stored blob may be a CRL or a wrapped OCSP response; the byte overload decides which.
      foreach (byte[] revocationInformation in verificationResult.SigningCertificateInformation.RevocationInformationStoredInDocument)
      {
        ParseRevocationInformation(revocationInformation, ocsps, crls);
      }
    }

    /// <summary>
    /// Here OCSP responses and CRLs are already stored separately, so no guessing is needed; a
    /// malformed entry throws from the parser.
    /// </summary>
    public static void ParseRevocationInformation(LongTermValidationInformation longTermValidationInformation, List<OcspResp> ocsps, List<X509Crl> crls)
    {
      foreach (byte[] ocsp in longTermValidationInformation.OcspResponses)
      {
        ocsps.Add(CertificateRevocationChecker.ParseOcsp(ocsp));
      }
      foreach (byte[] crl in longTermValidationInformation.Crls)
      {
        crls.Add(CertificateRevocationChecker.ParseCrl(crl));
      }
    }
    /// <summary>
    /// Pairs each certificate with the next one as its issuer. For example, with [signer,
    /// intermediate, root], the signer is checked against the intermediate, the intermediate
    /// against the root, and the root passes as self-signed. An empty chain returns true. With
    /// exitOnFailure false, the loop keeps collecting evidence for later certificates and reports
    /// the failure at the end.
    /// </summary>
    public static bool HasValidRevocationInformation(List<CertificateHelper> certificateChain, List<OcspResp> ocsps, List<X509Crl> crls, List<OcspResp> relevantOcsps, List<X509Crl> relevantCrls, bool exitOnFailure = true)
    {
      bool failure = false;
      for (int i = 0; i < certificateChain.Count; i++)
      {
        var cert = certificateChain[i];
        CertificateHelper root = null;
        if (certificateChain.Count > i + 1)
        {
          // The last certificate gets no issuer, which limits AddRevocationInformation to OCSP
          // without a signer check or to the self-signed case.
          root = certificateChain[i + 1];
        }
        if (!AddRevocationInformation(cert, root, ocsps, crls, relevantOcsps, relevantCrls))
        {
          if (!exitOnFailure)
          {
            failure = true;
            continue;
          }
          else
          {
            return false;
          }
        }
      }

      if (failure)
      {
        return false;
      }
      return true;
    }

    public static bool CheckOcspCertificateChain(OcspResp ocsp, List<OcspResp> ocsps, List<X509Crl> crls, List<OcspResp> relevantOcsps, List<CertificateHelper> relevantRootCertificates)
    {
      // Starts with a fresh set of responses on the current recursion path, so a cycle is detected
      // within this one check.
      return CheckOcspCertificateChain(ocsp, ocsps, crls, relevantOcsps, relevantRootCertificates, new HashSet<OcspResp>());
    }

    private static bool CheckOcspCertificateChain(OcspResp ocsp, List<OcspResp> ocsps, List<X509Crl> crls, List<OcspResp> relevantOcsps, List<CertificateHelper> relevantRootCertificates, HashSet<OcspResp> visited)
    {
      // GetOcspSigningCertificateChain throws if the response is unsuccessful or its signature
      // does not match its embedded chain.
      List<X509Certificate2> ocspSigningCertificates = GetOcspSigningCertificateChain(ocsp);
      if (ocspSigningCertificates == null || ocspSigningCertificates.Count < 1)
      {
        // A response without embedded certificates has no responder chain to check and is
        // accepted.
        return true;
      }

      var firstCert = new CertificateHelper(ocspSigningCertificates[0]);

      // A responder certificate with the OCSP no-check extension is accepted without revocation
      // evidence of its own.
      if (firstCert.HasOcspNoCheckFlagSet())
      {
        // ocsp response does not need to be verified (leaf cert is ocsp responder)
        relevantRootCertificates.Add(firstCert);
        return true;
      }

      // build certificate chain and validate it via crls and ocsps
      var certificateChain =
          ocspSigningCertificates.Select(x => new CertificateHelper(x)).ToList();

      List<OcspResp> ocspResp = new List<OcspResp>();
      List<X509Crl> crlResp = new List<X509Crl>();
      bool validChain = HasValidRevocationInformation(certificateChain, ocsps, crls, ocspResp, crlResp);
      // Evidence made only of CRLs is not enough: at least one OCSP response must have covered the
      // responder chain.
      if (!validChain || ocspResp.Count == 0)
      {
        return false;
      }

      // The responder certificates are recorded before the recursion, so they are kept even if a
      // deeper check fails.
      relevantRootCertificates.AddRange(certificateChain);

      // verify ocsp of ocsp resp certificates
      if (!visited.Add(ocsp))
      {
        return false;
      }
      foreach (OcspResp ocspRespRec in ocspResp)
      {
        // A response already chosen for the main chains is accepted as it is; any other response
        // is checked recursively in the same way.
        validChain = validChain && (
          relevantOcsps.Contains(ocspRespRec) || // check embedded ocsps -> do not overestimate the revocation value, do not compare signature here!
          CheckOcspCertificateChain(ocspRespRec, ocsps, crls, relevantOcsps, relevantRootCertificates, visited));
      }
      // The response is removed again so that it can still be checked on another branch; only
      // repeats along one path count as cycles.
      visited.Remove(ocsp);

      return validChain;
    }
  }
}
