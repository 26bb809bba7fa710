/*
 * Captures OAuth callback and token parameters from a NameValueCollection, such as a parsed query
 * string: error, state, refresh token, code, and the OAuth1 token and verifier.
 * FromNameValueCollection copies each known key into its property, and absent keys stay null. The
 * checked getters return a value or throw UnexpectedResponseException with that parameter's key
 * when it is null, empty or whitespace. Error and State have no checked getter and are read
 * directly.
 */
using OAuth2.Client;
using OAuth2.Infrastructure;
using System;
using System.Collections.Specialized;

namespace quatevio.Common.OAuth.Configuration
{
    public class RequestPayloadParameters
    {
        /// <summary>
        /// Error parameter name, sent by response.
        /// </summary>
        public const string ErrorKey = "error";

        /// <summary>
        /// State parameter name, sent by request.
        /// </summary>
        public const string StateKey = "state";

        /// <summary>
        ///  Refresh token parameter name, sent by request.
        /// </summary>
        public const string RefreshTokenKey = "refresh_token";

        /// <summary>
        /// Code parameter name, sent by response.
        /// </summary>
        public const string CodeKey = "code";

        /// <summary>
        /// OAuth1 token parameter name.
        /// </summary>
        public const string OAuthTokenKey = "oauth_token";

        /// <summary>
        /// OAuth1 verifier parameter name.
        /// </summary>
        public const string OAuthVerifierKey = "oauth_verifier";

        public string Error { get; set; }

        public string State { get; set; }

        public string RefreshToken { get; set; }

        public string Code { get; set; }

        public string OAuthToken { get; set; }

        public string OAuthVerifier { get; set; }

        public String GetRefreshTokenOrThrowUnexpectedResponse()
        {
            // A failure reports "refresh_token" as the key.
            return GetOrThrowUnexpectedResponse(RefreshToken, RefreshTokenKey);
        }

        public String GetCodeOrThrowUnexpectedResponse()
        {
            return GetOrThrowUnexpectedResponse(Code, CodeKey);
        }

        public String GetOAuthTokenOrThrowUnexpectedResponse()
        {
            return GetOrThrowUnexpectedResponse(OAuthToken, OAuthTokenKey);
        }

        public String GetOAuthVerifierOrThrowUnexpectedResponse()
        {
            return GetOrThrowUnexpectedResponse(OAuthVerifier, OAuthVerifierKey);
        }

        /// <summary>
        /// The second argument is the parameter key, which is passed as the exception's only
        /// argument, so a missing code reports "code".
        /// </summary>
        private String GetOrThrowUnexpectedResponse(String value, String exceptionMessage)
        {
            // IsEmpty also rejects whitespace, so a value of " " throws just like a missing one.
            if (value == null || value.IsEmpty())
            {
                throw new UnexpectedResponseException(exceptionMessage);
            }

            return value;
        }

        public static RequestPayloadParameters FromNameValueCollection(NameValueCollection nameValueCollection)
        {
            // A null collection gives an instance with every property null, so a checked getter
            // throws later instead of this method failing.
            if (nameValueCollection == null)
            {
                return new RequestPayloadParameters();
            }

            // NameValueCollection returns null for an absent key and joins repeated keys with
            // commas, so code=a&code=b gives "a,b".
            return new RequestPayloadParameters
            {
                Error = nameValueCollection[ErrorKey],
                RefreshToken = nameValueCollection[RefreshTokenKey],
                State = nameValueCollection[StateKey],
                Code = nameValueCollection[CodeKey],
                OAuthToken = nameValueCollection[OAuthTokenKey],
                OAuthVerifier = nameValueCollection[OAuthVerifierKey]
            };
        }
    }
}
