/*
 * Validates an ID token's signature, lifetime, audience and issuer with JwtSecurityTokenHandler,
 * then checks its nonce claim. The decoded payload and the signing key id are written onto the
 * TokenResponse. Failures surface as the handler's exceptions, or as GenericOAuthClientException
 * with NonceParameterValidationFailed. ReadJwtToken decodes a payload without any validation.
 */
#region

using System;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using Microsoft.IdentityModel.Logging;

#endregion

namespace quatevio.Common.OAuth.JwtToken
{
    public static class JwtTokenHelper
    {
        static JwtTokenHelper()
        {
            // Runs once before first use and turns on the ShowPII flag for the whole process.
            // Library log and exception messages then include the token and key details they
            // otherwise hide.
            IdentityModelEventSource.ShowPII = true;
        }
        
        public static void ValidateJwtToken(JwtValidatorConfiguration configuration, TokenResponse tokenResponse)
        {
            var handler = new JwtSecurityTokenHandler();

            // The passed parameters object is modified in place. Signing-key validation is always
            // forced on, against the configured key set, whose Jwks must therefore be non-null.
            var tokenValidationParameters = configuration.TokenValidationParameters ?? new Microsoft.IdentityModel.Tokens.TokenValidationParameters();
            tokenValidationParameters.ValidateIssuerSigningKey = true;
            tokenValidationParameters.IssuerSigningKeys = configuration.Jwks.Keys;

            if (tokenValidationParameters.ValidateAudience)
            {
                tokenValidationParameters.ValidAudience = configuration.ClientId;
            }

            if (tokenValidationParameters.ValidateIssuer)
            {
                tokenValidationParameters.ValidIssuers = configuration.Issuers;
            }

            // An empty or missing issuer list turns issuer checking off, even when it was
            // requested.
            if ((configuration.Issuers == null) || (configuration.Issuers.Count == 0))
            {
                tokenValidationParameters.ValidateIssuer = false;
            }

            handler.ValidateToken(
                configuration.JwtTokenString,
                tokenValidationParameters,
                out var validatedToken
            );

            // ValidateToken throws on failure, so the payload and key id are written only for a
            // token that validated.
            if (validatedToken != null)
            {
                if (validatedToken is JwtSecurityToken jwtSecurityToken)
                {
                    tokenResponse.JwtPayload = jwtSecurityToken.Payload;
                }

                tokenResponse.JwtKid = validatedToken.SigningKey?.KeyId;
            }

            // With enforcement on, both the token's nonce claim and the expected value must be
            // non-blank. Without enforcement, a token lacking the claim passes. A claim that
            // differs from the expected value always fails: token nonce "abc" with an expected
            // value of null or "abd" throws DifferentNonceParameters.
            var nonceParameterFromToken = tokenResponse.JwtPayload
                ?.Claims?.FirstOrDefault(claim => claim.Type.Equals("nonce"))?.Value;

            if (configuration.EnforceNonceValidation)
            {
                if (string.IsNullOrWhiteSpace(nonceParameterFromToken))
                {
                    throw new GenericOAuthClientException(
                        ErrorCode.NonceParameterValidationFailed,
                        OAuthLogMessages.NoNonceParameterInJwtToken
                    );
                }
                
                if (string.IsNullOrWhiteSpace(configuration.NonceParameter))
                {
                    throw new GenericOAuthClientException(
                        ErrorCode.NonceParameterValidationFailed,
                        OAuthLogMessages.NoNonceParameterProvided
                    );
                }
            }

            if (!string.IsNullOrWhiteSpace(nonceParameterFromToken)
                && !nonceParameterFromToken.Equals(configuration.NonceParameter, StringComparison.InvariantCulture))
            {
                throw new GenericOAuthClientException(
                    ErrorCode.NonceParameterValidationFailed,
                    OAuthLogMessages.DifferentNonceParameters
                );
            }
        }

        public static JwtPayload ReadJwtToken(string jwtToken)
        {
            // Decodes the payload without checking the signature or any claim; text that is not a
            // JWT makes the handler throw.
            return new JwtSecurityTokenHandler().ReadJwtToken(jwtToken)?.Payload;
        }
    }
}
