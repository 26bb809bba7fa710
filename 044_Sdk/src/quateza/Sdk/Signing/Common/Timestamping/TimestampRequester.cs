/*
 * Sends RFC 3161 timestamp requests over HTTP and returns the checked reply. The constructor
 * builds one HttpClient on a handler carrying the proxy and credentials. GetTimeStamp builds the
 * request, lets the subclass apply authentication through SetAuthentication, posts it
 * synchronously, retries once on a transport failure and hands the reply to
 * TimeStampValidator.ValidateTimestampResponse. Dispose releases the client and handler, after
 * which GetTimeStamp can no longer send.
 */
#region

using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Cmp;
using Org.BouncyCastle.Asn1.Tsp;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Tsp;
using quateza.Sdk.Certificate;
using quateza.Sdk.Common.Exceptions;
using quateza.Sdk.Utilities;
#endregion

namespace quateza.Sdk.Signing.Common.Timestamping
{
    [Serializable]
    public abstract class TimestampRequester : IDisposable
    {
	    /// <summary>
	    /// Starts empty; a non-null list passed to the constructor replaces it, and
	    /// SigningCertificates returns that same list object.
	    /// </summary>
	    private readonly List<X509Certificate2> _signingCertificates = new List<X509Certificate2>();

	    private readonly Uri _serverUri;

	    private IWebProxy _webProxy;

	    private readonly HttpClientHandler _httpClientHandler;

	    private HttpClient _httpClient;

        protected TimestampRequester(Uri serverUri, IWebProxy proxy, List<X509Certificate2> signingCertificates, NetworkCredential networkCredential)
        {
	        if (serverUri == null)
		        throw new ArgumentNullException(nameof(serverUri));

	        _serverUri = serverUri;
	        // The proxy reaches the handler only here, so setting WebProxy later doesn't change
	        // the proxy the HttpClient uses.
	        WebProxy = proxy;

	        _httpClientHandler = new HttpClientHandler
	        {
		        Proxy = WebProxy,
		        Credentials = networkCredential
	        };

	        HttpClient = new HttpClient(HttpClientHandler);

	        if(signingCertificates != null)
		        _signingCertificates = signingCertificates;
        }

        public List<X509Certificate2> SigningCertificates => _signingCertificates;

        public Uri ServerUri => _serverUri;

        public IWebProxy WebProxy
        {
	        get => _webProxy;
	        set => _webProxy = value;
        }

        protected HttpClientHandler HttpClientHandler => _httpClientHandler;

        protected HttpClient HttpClient
        {
	        get => _httpClient;
	        set => _httpClient = value;
        }

        /// <inheritdoc />
        public void Dispose()
        {
	        Dispose(true);
	        GC.SuppressFinalize(this);
        }

        /// <param name="disposing">true if invoked programmatically, otherwise invoked via finalizer.</param>
        protected virtual void Dispose(bool disposing) {

	        _httpClient?.Dispose();
	        _httpClientHandler?.Dispose();
        }

        /// <summary>
        /// Gets a timestamp for the specified hash.
        /// </summary>
        /// <param name="hash">The hash.</param>
        /// <param name="hashAlgorithmOid">The hash algorithm OID.</param>
        /// <param name="skipTimestampCertificateVerification">true to skip the verification of the timestamp signing certificate.</param>
        /// <param name="skipNonce">true to send the request without a nonce.</param>
        public TimeStampResponse GetTimeStamp(byte[] hash, string hashAlgorithmOid, bool skipTimestampCertificateVerification, bool skipNonce)
        {
            return GetTimeStamp(hash, hashAlgorithmOid, false, skipTimestampCertificateVerification, skipNonce);
        }

        private TimeStampResponse GetTimeStamp(byte[] hash, string hashAlgorithmOid, bool alternativeSSL,
            bool skipTimestampCertificateVerification, bool skipNonce)
        {
	        if (hash == null)
		        throw new ArgumentNullException(nameof(hash));

	        // This setting is static, so it changes behaviour for the whole process, not just this
	        // requester.
	        ServicePointManager.Expect100Continue = false;
			Org.BouncyCastle.Tsp.TimeStampResponse timeStampResponse;
			// A retry calls this method again, so it builds a new request with a new nonce rather
			// than resending these bytes.
			Org.BouncyCastle.Tsp.TimeStampRequest request = CreateTimeStampRequestAsn1(hash, hashAlgorithmOid, skipNonce);
			var requestBytes = request.GetEncoded();
			try
			{
				using (var requestContent = new ByteArrayContent(requestBytes))
				{
					requestContent.Headers.ContentType = new MediaTypeHeaderValue("application/timestamp-query");
					using (var requestMessage = new HttpRequestMessage(HttpMethod.Post, ServerUri))
					{
						requestMessage.Content = requestContent;
						// Abstract hook run before every send, including the retry.
						SetAuthentication();
						using (var response = HttpClient.SendAsync(requestMessage).ConfigureAwait(false).GetAwaiter().GetResult())
						{
							// A non-200 status throws a plain Exception, which the catch below
							// wraps as TimePointRequestGeneric without retrying, because it is
							// neither a WebException nor an HttpRequestException.
							if (response.StatusCode != HttpStatusCode.OK)
							{
								throw new Exception(Messages.TimePointServerErrorPrefix + Enum.GetName(typeof(HttpStatusCode), response.StatusCode));
							}
							timeStampResponse = new Org.BouncyCastle.Tsp.TimeStampResponse(response.Content.ReadAsByteArrayAsync().ConfigureAwait(false).GetAwaiter().GetResult());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
	            // Only transport failures retry: the first reruns the whole method with
	            // alternativeSSL true, and a failure on that second pass throws
	            // TimePointServerUnavailable.
	            if (ex is WebException || ex.InnerException is WebException
	                || ex is HttpRequestException || ex.InnerException is HttpRequestException)
	            {
					if (!alternativeSSL)
						return GetTimeStamp(hash, hashAlgorithmOid, true, skipTimestampCertificateVerification, skipNonce);
					throw new TimeStampGenerationException(Messages.TimePointServerUnavailable, ex);
				}

	            throw new TimeStampGenerationException(Messages.TimePointRequestGeneric, ex);
            }

			if (timeStampResponse == null)
                throw new TimeStampGenerationException(Messages.TimePointRequestGeneric);
            // Status 0 (Granted) and 1 (GrantedWithMods) pass; anything higher throws here with
            // the numeric status and status text, before ValidateTimestampResponse is reached.
            if (timeStampResponse.Status > 1)
                throw new TimeStampGenerationException(string.Format(Messages.TimestampResponseFailedDetail,
                    timeStampResponse.Status, timeStampResponse.GetStatusString()));
            return TimeStampValidator.ValidateTimestampResponse(ServerUri, timeStampResponse, request, skipTimestampCertificateVerification);
        }

        /// <summary>
        /// SetCertReq(true) asks the server to include its signing certificate, which
        /// FindSigningCertificate needs when verification isn't skipped.
        /// </summary>
        private Org.BouncyCastle.Tsp.TimeStampRequest CreateTimeStampRequestAsn1(byte[] hash, string hashAlgorithmOid, bool skipNonce)
        {
            var generator = new TimeStampRequestGenerator();
            generator.SetCertReq(true);
            var oid = hashAlgorithmOid;
            var inputHashValue = hash;
            var useNonce = skipNonce;
            // useNonce holds skipNonce unchanged: when false, a random nonce from
            // RandomNumber.GetNext(999, int.MaxValue) is added; when true, null is passed and the
            // request carries no nonce.
            BigInteger random = useNonce == false ? BigInteger.ValueOf(RandomNumber.GetNext(999, int.MaxValue)) : null;
            var timeStampRequest = generator.Generate(oid, inputHashValue, random);
            return timeStampRequest;
        }

        /// <summary>
        /// Decodes the stored DER bytes of an earlier reply back into BouncyCastle's ASN.1
        /// TimeStampResp; only the first object in the bytes is read.
        /// </summary>
        public static TimeStampResp GetTimestampRespInstance(ExternalTimestampResponse iResp)
		{
			TimeStampResp timeStampResponse;
			using (var endocIn = new Asn1InputStream(iResp.Asn1TimeStampResponse))
			{
                timeStampResponse = TimeStampResp.GetInstance(endocIn.ReadObject());
            }

	        return timeStampResponse;
		}

		/// <summary>
		/// Called before each send; subclasses decide what authentication, if any, to apply.
		/// </summary>
		protected abstract void SetAuthentication();
	}
}
