/*
 * Fetches an OCSP response for one certificate over HTTP. SendOcspRequest first calls
 * BuildOcspRequest, which encodes a request naming the certificate by its issuer and serial number
 * and carrying a random nonce. It then posts those bytes to the given URL and returns the response
 * body as raw bytes without parsing it. A URL whose lower-cased form starts with neither of two
 * cached prefixes is rejected with NotSupportedException before any network call.
 */
using System.Net;
using Org.BouncyCastle.X509;
using System;
using System.IO;

internal static class OcspClient {
    public static byte[] SendOcspRequest(string url, int timeout, IWebProxy proxy, X509Certificate certificate, X509Certificate issuerCertificate) {
        byte[] requestData = BuildOcspRequest(certificate, issuerCertificate);
        // The prefix check runs on the lower-cased URL, so it ignores case. The request bytes are
        // already built at this point, even when the URL is then rejected.
        if (url.ToLower().StartsWith(StringResourceCache.GetCachedString(-1440446503)) || url.ToLower().StartsWith(StringResourceCache.GetCachedString(-1440446677))) {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.AllowAutoRedirect = true;
            request.KeepAlive = false;
            request.Method = StringResourceCache.GetCachedString(-1440439888);
            // HttpWebRequest.Timeout is in milliseconds.
            request.Timeout = timeout;
            if (proxy != null) {
                request.Proxy = proxy;
            }
            request.ContentType = StringResourceCache.GetCachedString(-1440448285);
            // ContentLength has to be set before GetRequestStream. The body is written in one call
            // and the stream is closed before GetResponse is called.
            request.ContentLength = (long)requestData.Length;
            using (Stream requestStream = request.GetRequestStream()) {
                requestStream.Write(requestData, 0, requestData.Length);
            }
            HttpWebResponse response = (HttpWebResponse)request.GetResponse();
            if (response.StatusCode != HttpStatusCode.OK) {
                throw new WebException(StringResourceCache.GetCachedString(-1440448308) + url + StringResourceCache.GetCachedString(-1440448475) + response.StatusCode.ToString());
            }
            using (Stream responseStream = response.GetResponseStream()) {
                if (responseStream == null) {
                    throw new ApplicationException(StringResourceCache.GetCachedString(-1440448506));
                }
                using (MemoryStream buffer = new MemoryStream()) {
                    // The body is copied in 4096-byte chunks until Read returns zero, so a
                    // response of any length is collected in memory.
                    byte[] chunk = new byte[4096];
                    while (true) {
                        int read = responseStream.Read(chunk, 0, chunk.Length);
                        if (read <= 0) {
                            break;
                        }
                        buffer.Write(chunk, 0, read);
                    }
                    return buffer.ToArray();
                }
            }
        }
        throw new NotSupportedException(url);
    }
    private static byte[] BuildOcspRequest(X509Certificate certificate, X509Certificate issuerCertificate) {
        Org.BouncyCastle.Ocsp.OcspReqGenerator generator = new Org.BouncyCastle.Ocsp.OcspReqGenerator();
        // The certificate ID combines the issuer certificate with the subject's serial number. The
        // hash algorithm name comes from the string cache.
        generator.AddRequest(new Org.BouncyCastle.Ocsp.CertificateID(StringResourceCache.GetCachedString(-1440225548), issuerCertificate, certificate.SerialNumber));
        // Each request gets a fresh random 16-byte nonce, added as a non-critical extension under
        // the OCSP nonce identifier.
        byte[] nonce = new byte[16];
        using (System.Security.Cryptography.RandomNumberGenerator random = System.Security.Cryptography.RandomNumberGenerator.Create()) {
            random.GetBytes(nonce);
        }
        System.Collections.Hashtable extensions = new System.Collections.Hashtable();
        Org.BouncyCastle.Asn1.X509.X509Extension nonceExtension = new Org.BouncyCastle.Asn1.X509.X509Extension(false, (Org.BouncyCastle.Asn1.Asn1OctetString)new Org.BouncyCastle.Asn1.DerOctetString(nonce));
        extensions.Add((object)Org.BouncyCastle.Asn1.Ocsp.OcspObjectIdentifiers.PkixOcspNonce, (object)nonceExtension);
        generator.SetRequestExtensions(new Org.BouncyCastle.Asn1.X509.X509Extensions(extensions));
        return generator.Generate().GetEncoded();
    }
}
