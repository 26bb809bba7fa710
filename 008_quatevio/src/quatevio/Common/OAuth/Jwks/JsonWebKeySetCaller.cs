/*
 * Downloads a JWKS document with a GET request and returns it both as raw JSON text and as a
 * parsed, validated key set. The body is read fully into memory and decoded as UTF-8 before
 * JsonWebKeySetValidator parses it. Every failure leaves as a GenericOAuthClientException.
 */
using System;
using System.IO;
using System.Text;
using Microsoft.IdentityModel.Tokens;
using quatevio.Common.OAuth.Configuration;

namespace quatevio.Common.OAuth.Jwks
{
    public class JsonWebKeySetCaller : IJsonWebKeySetCaller
    {
        public JsonWebKeySetCaller()
        {
        }

        public System.Collections.Generic.KeyValuePair<string, JsonWebKeySet> CallJwksUri(JwksConfiguration jwksConfiguration)
        {
            try
            {
                var webRequest = System.Net.WebRequest.Create(jwksConfiguration.JwksUri);
                webRequest.Method = "GET";
                // The timeout, in milliseconds, comes from configuration and applies to obtaining
                // the response.
                webRequest.Timeout = jwksConfiguration.JwksUriRequestTimeoutInMilliSeconds;

                using (var webResponse = webRequest.GetResponse())
                {
                    using (var ms = new MemoryStream())
                    {
                        using (var webResponseStream = webResponse.GetResponseStream())
                        {
                            // A missing response stream is reported as DownloadJwksFailed.
                            if (webResponseStream == null)
                            {
                                webResponse.Close();
                                throw new GenericOAuthClientException(
                                    ErrorCode.DownloadJwksFailed,
                                    OAuthLogMessages.CannotCreateJwksResponseStream(jwksConfiguration.JwksUri)
                                );
                            }
                            
                            webResponseStream.CopyTo(ms);
                            var jsonString = Encoding.UTF8.GetString(ms.ToArray());
                            // Key holds the raw JSON, which GenericOAuthClient later exposes as
                            // TokenResponse.JwksResponse; Value holds the parsed set.
                            return new System.Collections.Generic.KeyValuePair<string, JsonWebKeySet>(jsonString, JsonWebKeySetValidator.Validate(jsonString));
                        }
                    }
                }
            }
            catch (GenericOAuthClientException)
            {
                // Errors from the validator keep their own codes, InvalidJwksProvided or
                // JwksIncludesNoSigningKey.
                throw;
            }
            catch (Exception e)
            {
                // Network, timeout, HTTP status and URI errors are wrapped as DownloadJwksFailed,
                // with the original kept as the inner exception.
                throw new GenericOAuthClientException(
                    ErrorCode.DownloadJwksFailed,
                    OAuthLogMessages.CannotDownloadContentOfJwksLink(jwksConfiguration.JwksUri),
                    e
                );
            }
        }
    }
}
