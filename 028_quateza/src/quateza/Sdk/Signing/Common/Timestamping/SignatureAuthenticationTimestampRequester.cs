using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Pkcs;
using Org.BouncyCastle.Tsp;
using quateza.Sdk.Common.Exceptions;

namespace quateza.Sdk.Signing.Common.Timestamping
{
    /// <summary>
    /// The SignatureAuthenticationTimestampRequestor instance is used to sign a TimestampRequest on client side instead of using HTTP Basic-Authentication.
    /// It then transmits the signed TimestampRequest to the Timestamp-Server and returns a TimestampResponse.
    /// Be aware that HTTPBasic-Authentication is NOT supported with this TimestampRequester yet.
    /// </summary>
    public class SignatureAuthenticationTimestampRequester : ITimestampRequester
    {
        private readonly X509Certificate2 _authenticationCertificate;

        /// <summary>
        /// Constructor is used to initalize an ITimestampRequester.
        /// Webproxy can be passed as null if no proxy is used for the request.
        /// </summary>
        /// <param name="serverUri">Uri to Http-Server that serves the TSA.</param>
        /// <param name="proxy">Proxy to use for connection to Tsa-Server</param>
        /// <param name="signingCertificates">List of Certificates that are used to sign</param>
        /// <param name="authenticationCertificate">The certificate that is used to sign the TimestampRequest</param>
        public SignatureAuthenticationTimestampRequester(Uri serverUri, IWebProxy proxy, List<X509Certificate2> signingCertificates, X509Certificate2 authenticationCertificate)
            : base(serverUri, proxy, signingCertificates)
        {
            if (authenticationCertificate == null)
            {
                throw new ArgumentNullException("authenticationCertificate");
            }
            _authenticationCertificate = authenticationCertificate;
        }

        /// <summary>
        /// Method ist used for creation of a TimestampResponse from Timestamp-Server.
        /// This method overrides the GetTimestamp-Method defined by ITimestampRequester.
        /// </summary>
        /// <param name="hash">Hash to sign</param>
        /// <param name="hashAlgorithmOid">Printstring of HashAlgorithm-OID, i.E. "2.16.840.1.101.3.4.2.1"</param>
        /// <returns>Containing the TimestampToken</returns>
        public override TimeStampResponse GetTimeStamp(byte[] hash, string hashAlgorithmOid)
        {
            // Only the hash is checked here; hashAlgorithmOid goes to the request generator as
            // given.
            if (hash == null)
            {
                throw new ArgumentNullException("hash");
            }

            // Create a TimestampRequest with the hash and the OID of the hashalgorithm
            TimeStampRequest request = GetTimeStampRequest(hash, hashAlgorithmOid);
            // These encoded request bytes are the content that gets signed and sent.
            byte[] binaryRequest = request.GetEncoded();

            // Sign the request with a cms-signature
            ContentInfo contentInfo = new ContentInfo(binaryRequest);
            CmsSigner signer = new CmsSigner(_authenticationCertificate);
            // Only the authentication certificate is embedded, not its issuers.
            signer.IncludeOption = X509IncludeOption.EndCertOnly;
            // Not detached: the request bytes travel inside the CMS structure, so the server gets
            // request and signature in one message.
            SignedCms cms = new SignedCms(contentInfo, false);
            cms.ComputeSignature(signer);
            binaryRequest = cms.Encode();

            Org.BouncyCastle.Tsp.TimeStampResponse timeStampResponse = null;
            // Send the request to the Timestamp-Server and get the response.
            try
            {
                HttpWebRequest httpWebRequest = GetWebRequest();

                // The body must be written and the stream closed before GetResponse is called.
                Stream requestStream = httpWebRequest.GetRequestStream();
                requestStream.Write(binaryRequest, 0, binaryRequest.Length);
                requestStream.Close();

                HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                // Any other status leaves timeStampResponse null and ends in the exception below;
                // most error statuses already throw from GetResponse.
                if (httpWebResponse.StatusCode == HttpStatusCode.OK)
                {
                    Stream responseStream = httpWebResponse.GetResponseStream();
                    timeStampResponse = new Org.BouncyCastle.Tsp.TimeStampResponse(responseStream);
                    responseStream.Close();
                }
            }
            catch (Exception e)
            {
                throw new TimeStampGenerationException("Error creating TRequest, Webservice Not Available", e);
            }

            if (timeStampResponse == null)
            {
                throw new TimeStampGenerationException("Error getting TimeStampResponse.");
            }

            // PKIStatus 0 (granted) and 1 (granted with modifications) pass; higher values are
            // rejections or waiting states.
            if (timeStampResponse.Status > 1)
            {
                throw new TimeStampGenerationException(string.Format("Error getting TRequest - Bad Http Status Code: {0}:{1}", timeStampResponse.Status, timeStampResponse.GetStatusString()));
            }
            // The original request is passed to the validator together with the response.
            return TimeStampValidator.ValidateTimestampResponse(_serverUri, timeStampResponse, request, false);
        }
    }
}
