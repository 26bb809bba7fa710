/*
 * Builds an OCSP request for one certificate, sends it to a responder over HTTP and returns the
 * raw response bytes unparsed. BuildOcspRequest identifies the certificate by its issuer and
 * serial number and adds a fresh 16-byte nonce extension. FetchOcspResponse writes that encoded
 * request as the body when the URL starts with either of two decoded prefixes; any other URL
 * throws NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Ocsp;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Ocsp;
using Org.BouncyCastle.X509;
using quateza.Sdk.Utilities;

internal static class OcspClient
{
    public static byte[] FetchOcspResponse(string url, int timeout, IWebProxy proxy, X509Certificate certificate, X509Certificate issuerCertificate)
    {
        // The request is built before the URL is checked, so an unsupported URL still consumes a
        // nonce and an encoding.
        byte[] ocspRequest = BuildOcspRequest(certificate, issuerCertificate);

        if (url.ToLower().StartsWith(ResourceStringDecoder.GetString(126538632)) || url.ToLower().StartsWith(ResourceStringDecoder.GetString(126538650)))
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.AllowAutoRedirect = true;
            request.KeepAlive = false;
            request.Method = ResourceStringDecoder.GetString(126538884);
            request.Timeout = timeout;
            if (proxy != null)
            {
                request.Proxy = proxy;
            }
            request.ContentType = ResourceStringDecoder.GetString(126538891);
            // ContentLength has to equal the number of bytes written to the request stream below,
            // or the write fails.
            request.ContentLength = ocspRequest.Length;

            using (Stream requestStream = request.GetRequestStream())
            {
                requestStream.Write(ocspRequest, 0, ocspRequest.Length);
            }

            HttpWebResponse response = (HttpWebResponse)request.GetResponse();
            // Error statuses already make GetResponse throw; this check turns any other non-200
            // status into a WebException that names the URL and the status.
            if (response.StatusCode != HttpStatusCode.OK)
            {
                throw new WebException(ResourceStringDecoder.GetString(126539114) + url + ResourceStringDecoder.GetString(126539093) + response.StatusCode.ToString());
            }

            using (Stream responseStream = response.GetResponseStream())
            {
                if (responseStream == null)
                {
                    throw new ApplicationException(ResourceStringDecoder.GetString(126539060));
                }

                using (MemoryStream memoryStream = new MemoryStream())
                {
                    // Reads in 4096-byte chunks until Read returns zero. No parsing or nonce
                    // comparison happens here.
                    byte[] buffer = new byte[4096];
                    while (true)
                    {
                        int read = responseStream.Read(buffer, 0, buffer.Length);
                        if (read <= 0)
                        {
                            break;
                        }
                        memoryStream.Write(buffer, 0, read);
                    }
                    return memoryStream.ToArray();
                }
            }
        }

        throw new NotSupportedException(url);
    }

    private static byte[] BuildOcspRequest(X509Certificate certificate, X509Certificate issuerCertificate)
    {
        OcspReqGenerator generator = new OcspReqGenerator();
        // CertificateID hashes the issuer's name and public key with the algorithm named by the
        // decoded string and pairs them with the certificate's serial number.
        generator.AddRequest(new CertificateID(ResourceStringDecoder.GetString(126539018), issuerCertificate, certificate.SerialNumber));

        // A new random nonce is drawn for every request and stored as a non-critical extension
        // under the PKIX OCSP nonce OID.
        byte[] nonce = new byte[16];
        RandomNumber.GetBytes(nonce);
        X509Extension nonceExtension = new X509Extension(false, new DerOctetString(nonce));

        generator.SetRequestExtensions(new X509Extensions(new Dictionary<DerObjectIdentifier, X509Extension>
        {
            { OcspObjectIdentifiers.PkixOcspNonce, nonceExtension }
        }));

        return generator.Generate().GetEncoded();
    }
}
