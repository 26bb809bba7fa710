/*
 * Exchanges an OAuth2 authorization code for tokens against the configured authorization and token
 * URIs, optionally verifies the returned ID token against a JSON Web Key Set, and downloads a list
 * of configured resources with the access token. The constructor turns the configured URIs into
 * endpoints. When a JWKS URI is set, it also loads the key set through JsonWebKeySetCache.
 * GetToken validates the ID token with that key set and reloads the set once if the signing key is
 * not found in it. ExecuteAdditionalResources reads TokenType and AccessToken from the base
 * client, so it relies on the state a prior GetToken call leaves there. It fetches each resource
 * through PrepareRequest's header/parameter fallback chain. User info lookups are not supported
 * and throw.
 */
#region

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Mime;
using System.Text;
using Microsoft.IdentityModel.Tokens;
using Quatevio.Ssp.Common.QuatevioException;
using quatevio.Common.OAuth.Configuration;
using quatevio.Common.OAuth.Jwks;
using quatevio.Common.OAuth.JwtToken;
using quatevio.Common.Utils;
using quatevio.Sdk.Log4Net;
using Newtonsoft.Json;
using OAuth2.Client;
using OAuth2.Infrastructure;
using OAuth2.Models;
using RestSharp;
using RestSharp.Authenticators;

#endregion

namespace quatevio.Common.OAuth
{
    /// <summary>
    ///     Client class for get and use oauth access tokens
    /// </summary>
    public class GenericOAuthClient : OAuth2Client, IGenericOAuthClient
    {
        private readonly IQuatevioLog log;

        private readonly GenericOAuthAuthenticationConfiguration configuration;

        private readonly JsonWebKeySetCache jsonWebKeySetCache;

        /// <summary>
        /// Key holds the raw JWKS JSON and Value holds the parsed key set. It is null when no JWKS
        /// URI is configured. A forced reload in GetToken replaces it, so later calls on this
        /// instance use the reloaded keys.
        /// </summary>
        private KeyValuePair<string, JsonWebKeySet>? jsonWebKeySet;

        /// <summary>
        /// Compared case-insensitively with TokenType, and used as the scheme of the Authorization
        /// header.
        /// </summary>
        public const string TokenTypeBearer = "Bearer";

        /// <summary>
        ///     This is the endpoint to our Access Code Service
        /// </summary>
        private readonly Endpoint accessCodeServiceEndpoint;

        /// <summary>
        ///     This is the endpoint to our Access Token Service
        /// </summary>
        private readonly Endpoint accessTokenServiceEndpoint;

        /// <summary>
        /// Uses the default JsonWebKeySetCaller, which downloads the key set over HTTP.
        /// </summary>
        public GenericOAuthClient(
            IQuatevioLog log,
            GenericOAuthAuthenticationConfiguration configuration,
            IRequestFactory factory
        ) : this(log, configuration, factory, new JsonWebKeySetCaller())
        {
        }

        /// <summary>
        /// Accepts an injected key-set caller so the JWKS download can be replaced. Construction
        /// throws if either URI is blank. When a JWKS URI is set, it can also throw while loading
        /// the key set.
        /// </summary>
        public GenericOAuthClient(
            IQuatevioLog log,
            GenericOAuthAuthenticationConfiguration configuration,
            IRequestFactory factory,
            IJsonWebKeySetCaller jsonWebKeySetCaller
        ) : base(factory, configuration)
        {
            this.log = log;
            this.configuration = configuration;

            if (!string.IsNullOrWhiteSpace(configuration.AuthorizationUri))
            {
                var uriCode = new Uri(configuration.AuthorizationUri);
                accessCodeServiceEndpoint = new Endpoint
                {
                    BaseUri = uriCode.GetLeftPart(UriPartial.Authority),
                    Resource = uriCode.PathAndQuery
                };
            }
            else
            {
                throw new GenericOAuthClientException(ErrorCode.AuthorizationUriMissing,
                    OAuthLogMessages.ProviderConfigurationIsMissingRequiredParameter(
                        nameof(configuration.AuthorizationUri)));
            } if (!string.IsNullOrWhiteSpace(configuration.TokenUri))
            {
                var uriToken = new Uri(configuration.TokenUri);
                if (!string.IsNullOrWhiteSpace(uriToken.UserInfo))
                {
                    uriToken = new Uri(configuration.TokenUri.Replace((uriToken.UserInfo + "@"), string.Empty));
                }

                accessTokenServiceEndpoint = new Endpoint
                {
                    BaseUri = uriToken.GetLeftPart(UriPartial.Authority),
                    Resource = uriToken.PathAndQuery
                };
            }
            else
            {
                throw new GenericOAuthClientException(ErrorCode.TokenUriMissing,
                    OAuthLogMessages.ProviderConfigurationIsMissingRequiredParameter(nameof(configuration.TokenUri)));
            }

            // Created before the lookup below; GetToken reuses it for the forced reload.
            jsonWebKeySetCache = new JsonWebKeySetCache(jsonWebKeySetCaller);

            if (this.configuration.JwtValidationConfiguration?.JwksConfiguration?.JwksUri != null)
            {
                // Uses the cached set when present (forceReload false), so instances with the same
                // JWKS URI share one download until the cache entry expires. A download or
                // validation failure leaves the constructor as a GenericOAuthClientException.
                jsonWebKeySet = jsonWebKeySetCache.GetJsonWebKeySet(
                    this.configuration.JwtValidationConfiguration?.JwksConfiguration,
                    false
                );
            }
            else
            {
                // Without a JWKS URI, jsonWebKeySet stays null and GetToken skips ID token
                // validation.
                log?.Trace(OAuthLogMessages.NoJwksConfigProvided);
            }
        }

        protected override UserInfo ParseUserInfo(string content)
        {
            // Parsing user info is not supported by this client.
            throw new QuatevioNotSupportedException(OAuthLogMessages.MethodNotSupported(nameof(ParseUserInfo)));
        }

        /// <summary>
        ///     Custom name of this client, which is displayed on login form button tooltips
        /// </summary>
        public override string Name
        {
            get
            {
                return nameof(GenericOAuthClient);
            }
        }

        /// <summary>
        ///     Endpoint the authentication request should be redirected to
        /// </summary>
        protected override Endpoint AccessCodeServiceEndpoint
        {
            get
            {
                return accessCodeServiceEndpoint;
            }
        }

        /// <summary>
        ///     Endpoint the access token request should be redirected to
        /// </summary>
        protected override Endpoint AccessTokenServiceEndpoint
        {
            get
            {
                return accessTokenServiceEndpoint;
            }
        }

        protected override void BeforeGetAccessToken(BeforeAfterRequestArgs args)
        {
            // Runs before the base client's token request. It re-parses TokenUri on every call.
            // When that URI carries user info, it sets HTTP Basic authentication with those
            // credentials on the REST client that sends the token request.
            var tokenUri = new Uri(configuration.TokenUri);
            if (!string.IsNullOrWhiteSpace(tokenUri.UserInfo))
            {
                args.Client.Authenticator = new HttpBasicAuthenticator(
                    tokenUri.GetUsername(),
                    tokenUri.GetPassword()
                );
            }

            // The base behaviour still runs after the authenticator has been set.
            base.BeforeGetAccessToken(args);
        }

        /// <summary>
        ///     Endpoint the authenticated user info request should be redirected to
        /// </summary>
        protected override Endpoint UserInfoServiceEndpoint
        {
            get
            {
                // This client has no user info endpoint, so reading the property throws.
                throw new QuatevioNotSupportedException(OAuthLogMessages.MethodNotSupported(nameof(AccessTokenServiceEndpoint)));
            }
        }

        /// <summary>
        /// Calls GetToken method of oauth2 library.
        /// In case of IdentityToken is not null and JsonWebKeySet config is not null, then this function validates jwt token.
        /// </summary>
        /// <param name="parameters">OAuth Token Endpoint call</param>
        /// <param name="nonceParameter">Nonce parameter</param>
        /// <exception cref="GenericOAuthClientException"></exception>
        /// <exception cref="PreparedUnexpectedResponseException"></exception>
        public TokenResponse GetToken(RequestPayloadParameters parameters, string nonceParameter)
        {
            TokenResponse tokenResponse;
            try
            {
                // The library's UnexpectedResponseException is rewrapped so callers can catch the
                // documented PreparedUnexpectedResponseException.
                tokenResponse = base.GetToken(parameters);
            }
            catch (UnexpectedResponseException unexpectedResponseException)
            {
                throw new PreparedUnexpectedResponseException(unexpectedResponseException);
            }

            // IdentityToken is read from the base client after the call. A configured JWKS URI
            // makes an ID token mandatory, and a missing one fails with
            // NoRequiredJwtInGetTokenCall. Without a JWKS URI, a missing ID token is accepted.
            if (string.IsNullOrWhiteSpace(IdentityToken))
            {
                if (configuration.JwtValidationConfiguration?.JwksConfiguration?.JwksUri != null)
                {
                    throw new GenericOAuthClientException(
                        ErrorCode.NoRequiredJwtInGetTokenCall,
                        OAuthLogMessages.RequiredJwtMissingInGetToken
                    );
                }
            }

            // Validation runs only when both an ID token and a loaded key set exist.
            if (!string.IsNullOrWhiteSpace(IdentityToken) && jsonWebKeySet != null)
            {
                try
                {
                    ValidateJwtToken(tokenResponse, nonceParameter);
                    // JwksResponse records the raw JWKS JSON that validated the token.
                    tokenResponse.JwksResponse = jsonWebKeySet?.Key;
                }
                catch (SecurityTokenSignatureKeyNotFoundException)
                {
                    // The token was signed with a key that is absent from the current set. The set
                    // is downloaded again bypassing the cache (forceReload true), and validation
                    // is retried once. A failing download propagates as its own
                    // GenericOAuthClientException. Any failure of the retry, including nonce
                    // errors, becomes JwtValidationFailed.
                    jsonWebKeySet
                        = jsonWebKeySetCache.GetJsonWebKeySet(
                            configuration.JwtValidationConfiguration?.JwksConfiguration,
                            true
                        );

                    try
                    {
                        ValidateJwtToken(tokenResponse, nonceParameter);
                        tokenResponse.JwksResponse = jsonWebKeySet?.Key;
                    }
                    catch (Exception e)
                    {
                        throw new GenericOAuthClientException(
                            ErrorCode.JwtValidationFailed,
                            OAuthLogMessages.JwtValidationFailed(e.Message),
                            e
                        );
                    }
                }
                catch (GenericOAuthClientException)
                {
                    // Errors already typed by JwtTokenHelper, such as nonce failures on the first
                    // attempt, keep their own error code.
                    throw;
                }
                catch (Exception e)
                {
                    // All other validation errors, such as an expired token, a wrong audience or
                    // issuer, or a bad signature, are wrapped with the library's message and kept
                    // as the inner exception.
                    throw new GenericOAuthClientException(
                        ErrorCode.JwtValidationFailed,
                        OAuthLogMessages.JwtValidationFailed(e.Message),
                        e
                    );
                }
            }

            // The ID token is copied onto the response whether or not it was validated.
            tokenResponse.IdentityToken = IdentityToken;
            return tokenResponse;
        }

        private void ValidateJwtToken(TokenResponse tokenResponse, string nonceParameter)
        {
            // Builds a fresh validator configuration from the current key set on every call. The
            // local named configuration shadows the field, so this.configuration means the
            // provider settings and Configuration means the base client's settings, which supply
            // ClientId. Lifetime, audience and issuer checks default to on when unset; nonce
            // enforcement defaults to off.
            var configuration = new JwtValidatorConfiguration
            {
                JwtTokenString = IdentityToken,
                Jwks = jsonWebKeySet?.Value,
                ClientId = Configuration.ClientId,
                Issuers = this.configuration.JwtValidationConfiguration?.Issuers,
                TokenValidationParameters = new TokenValidationParameters
                {
                    ValidateLifetime = this.configuration.JwtValidationConfiguration
                        ?.TokenValidationParametersConfiguration?.ValidateLifetime ?? true,
                    ValidateAudience = this.configuration.JwtValidationConfiguration
                        ?.TokenValidationParametersConfiguration?.ValidateAudience ?? true,
                    ValidateIssuer = this.configuration.JwtValidationConfiguration
                        ?.TokenValidationParametersConfiguration?.ValidateIssuer ?? true
                },
                NonceParameter = nonceParameter,
                EnforceNonceValidation = this.configuration.JwtValidationConfiguration?.EnforceNonceValidation
                                         ?? false
            };

            JwtTokenHelper.ValidateJwtToken(configuration, tokenResponse);
        }

        /// <summary>
        /// Returns one AdditionalResource per configured resource URI, in configuration order. With
        /// allowUnreachableOAuthResourceUris false, the first failure is logged and rethrown and no
        /// list is returned. With it true, each failure is logged as a warning. That entry then
        /// carries a JSON Status/Description body instead of the downloaded bytes, and its FileName
        /// is left unset.
        /// </summary>
        public List<AdditionalResource> ExecuteAdditionalResources(bool allowUnreachableOAuthResourceUris)
        {
            AdditionalResource additionalResource;

            // A non-empty token type other than Bearer fails, or is only warned about when
            // unreachable resources are allowed; an empty TokenType passes this check.
            if (!string.IsNullOrWhiteSpace(TokenType)
                && !TokenType.Equals(TokenTypeBearer, StringComparison.InvariantCultureIgnoreCase))
            {
                var tokenTypeUnsupported = OAuthLogMessages.UnsupportedTokenType(TokenType);
                if (!allowUnreachableOAuthResourceUris)
                {
                    throw new GenericOAuthClientException(
                        ErrorCode.UnsupportedTokenType,
                        tokenTypeUnsupported
                    );
                }

                log?.Warn(tokenTypeUnsupported);
            }

            var resources = new List<AdditionalResource>();
            IRestResponse restResponse;
            foreach (var resourceUri in configuration.ResourceUris)
            {
                additionalResource = new AdditionalResource
                {
                    ResourceUri = resourceUri
                };
                try
                {
                    // Enters the fallback chain at its first stage: no forced Bearer header, and
                    // the access token parameter included.
                    restResponse = PrepareRequest(resourceUri, resourceUri.AccessTokenParamName, false, false);
                    // A malformed Content-Disposition header throws here and is handled like a
                    // failed request.
                    additionalResource.FileName = GetFileName(resourceUri.EndPoint.Uri, restResponse);
                    additionalResource.Content = restResponse.RawBytes;
                }
                catch (UnexpectedResponseException unexpectedResponseException)
                {
                    if (!allowUnreachableOAuthResourceUris)
                    {
                        log?.Error(
                            OAuthLogMessages.ErrorWhileReceivingResources(resourceUri.EndPoint.Uri),
                            unexpectedResponseException
                        );
                        throw;
                    }

                    log?.Warn(
                        OAuthLogMessages.ErrorWhileReceivingResources(resourceUri.EndPoint.Uri),
                        unexpectedResponseException
                    );
                    // HTTP-level failure: the error JSON takes the status description and error
                    // message of the failed response.
                    additionalResource.Content = Encoding.UTF8.GetBytes(
                        JsonConvert.SerializeObject(
                            new
                            {
                                Status = unexpectedResponseException.Response.StatusDescription,
                                Description = unexpectedResponseException.Response.ErrorMessage
                            }
                        )
                    );
                }
                catch (Exception exception)
                {
                    if (!allowUnreachableOAuthResourceUris)
                    {
                        log?.Error(OAuthLogMessages.ErrorWhileReceivingResources(resourceUri.EndPoint.Uri), exception);
                        throw;
                    }

                    log?.Warn(
                        OAuthLogMessages.ErrorWhileReceivingResources(resourceUri.EndPoint.Uri),
                        exception
                    );
                    // Any other failure: Status is the numeric value of ResponseStatus.Error as a
                    // decimal string, and Description is the exception message.
                    additionalResource.Content = Encoding.UTF8.GetBytes(
                        JsonConvert.SerializeObject(
                            new
                            {
                                Status = ResponseStatus.Error.ToString("D"),
                                Description = exception.Message
                            }
                        )
                    );
                }

                resources.Add(additionalResource);
            }

            return resources;
        }

        public string GenerateNonceParameter()
        {
            // Returns a new GUID as 32 hex digits without hyphens. It is meant to be passed back
            // to GetToken, which compares it with the ID token's nonce claim.
            return Guid.NewGuid().ToString("N");
        }

        /// <summary>
        /// This function prepares an oauth resource request
        /// </summary>
        /// <returns>RestResponse of resource response</returns>
        private IRestResponse PrepareRequest(
            GenericOAuthAuthenticationConfiguration.ResourceUri resourceUri,
            string accessTokenParamName,
            bool useBearerHeader,
            bool omitAccessTokenParameter
        )
        {
            // Makes up to three attempts, each with a new client and request. Stage one sends the
            // access token as a parameter, with a Bearer header only if TokenType is Bearer. Stage
            // two sends the Bearer header plus the parameter, and stage three the Bearer header
            // alone. An UnexpectedResponseException moves to the next stage; a failure at the last
            // stage is rethrown. With TokenType "bearer", stage one already sends the header, so
            // its failure goes straight to stage three.
            var restClient = Factory.CreateClient(resourceUri.EndPoint);
            var uri = resourceUri.Uri;
            // Credentials embedded in the resource URI are sent as HTTP Basic authentication
            // alongside the token.
            if (!string.IsNullOrWhiteSpace(uri.UserInfo))
            {
                restClient.Authenticator = new HttpBasicAuthenticator(
                    uri.GetUsername(),
                    uri.GetPassword()
                );
            }

            var restRequest = Factory.CreateRequest(resourceUri.EndPoint);

            // set acceptable response content type
            restRequest.AddHeader("Accept", "application/octet-stream");

            // authenticate via bearer header if configured to
            if (useBearerHeader || (!string.IsNullOrWhiteSpace(TokenType)
                                    && TokenType.Equals(
                                        TokenTypeBearer,
                                        StringComparison.InvariantCultureIgnoreCase
                                    )))
            {
                restRequest.AddHeader("Authorization", TokenTypeBearer + " " + AccessToken);
                // Marking the header as used makes a failure skip the header-adding retry and go
                // straight to the parameter-free stage.
                useBearerHeader = true;
            }

            // The access token parameter is sent on every stage except the last, which leaves it
            // out and relies on the Bearer header alone.
            if (!omitAccessTokenParameter)
            {
                restRequest.AddParameter(accessTokenParamName, AccessToken);
            }

            IRestResponse restResponse;
            try
            {
                // Only UnexpectedResponseException triggers a fallback; any other exception ends
                // the chain at once.
                restResponse = restClient.ExecuteAndVerify(restRequest);
            }
            catch (UnexpectedResponseException unexpectedResponseException)
            {
                if (!useBearerHeader)
                {
                    log?.Warn(
                        OAuthLogMessages.UnauthorizedResourceCallWithoutBearerTryFallback(
                            unexpectedResponseException.Response
                        ),
                        unexpectedResponseException
                    );
                    restResponse = PrepareRequest(resourceUri, accessTokenParamName, true, false);
                }
                else if (!omitAccessTokenParameter)
                {
                    log?.Warn(
                        OAuthLogMessages.UnauthorizedResourceCallWithBearerAndAccessParamTryFallback(
                            accessTokenParamName,
                            unexpectedResponseException.Response
                        ),
                        unexpectedResponseException
                    );
                    restResponse = PrepareRequest(resourceUri, accessTokenParamName, true, true);
                }
                else
                {
                    throw;
                }
            }

            return restResponse;
        }

        private static string GetFileName(string endPointUri, IRestResponse response)
        {
            var contentDisposition = response?.Headers.FirstOrDefault(p
                                         => !string.IsNullOrEmpty(p.Name)
                                            && p.Name.Equals("Content-Disposition", StringComparison.InvariantCultureIgnoreCase))
                                         ?.Value?.ToString();

            if (!string.IsNullOrEmpty(contentDisposition))
            {
                var cd = new ContentDisposition(contentDisposition);
                if (!string.IsNullOrEmpty(cd.FileName))
                {
                    return cd.FileName;
                }
            }

            var fileName = Path.GetFileName(endPointUri);
            if (!string.IsNullOrEmpty(fileName))
            {
                return fileName;
            }

            return AdditionalResource.DefaultFileName;
        }
    }
}
