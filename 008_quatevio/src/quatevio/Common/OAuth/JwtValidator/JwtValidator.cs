/*
 * Validates a JWT against a key set from a configuration object and copies the validated payload
 * and signing key id into a token response. ValidateJwtToken builds or reuses validation
 * parameters, forces signing-key checks, and fills in audience and issuers only when those checks
 * are on. The token handler then checks the token and throws on failure. Only a token that passes
 * goes on to the nonce check, which reads the payload just stored on the response.
 */
using System;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using Microsoft.IdentityModel.Logging;
using Microsoft.IdentityModel.Tokens;

namespace quatevio.Common.OAuth.JwtValidator
{
    public static class JwtValidator
    {
        /// <summary>
        /// Runs once, before the class is first used, and affects the whole process: IdentityModel
        /// log and exception messages will then include full token and key details.
        /// </summary>
        static JwtValidator()
        {
            IdentityModelEventSource.ShowPII = true;
        }

        public static void ValidateJwtToken(JwtValidatorConfiguration configuration, TokenResponse tokenResponse)
        {
            JwtSecurityTokenHandler tokenHandler = new JwtSecurityTokenHandler();

            // A caller-supplied parameters object is used as is, not copied, so the settings below
            // stay on the caller's object after this call.
            TokenValidationParameters validationParameters = configuration.TokenValidationParameters ?? new TokenValidationParameters();

            validationParameters.ValidateIssuerSigningKey = true;
            validationParameters.IssuerSigningKeys = configuration.Jwks.Keys;

            if (validationParameters.ValidateAudience)
            {
                validationParameters.ValidAudience = configuration.ClientId;
            }

            if (validationParameters.ValidateIssuer)
            {
                validationParameters.ValidIssuers = configuration.Issuers;
            }

            // This runs after the issuer assignment, so a null or empty issuer list turns issuer
            // checking off even when it was requested.
            if (configuration.Issuers == null || configuration.Issuers.Count == 0)
            {
                validationParameters.ValidateIssuer = false;
            }

            SecurityToken validatedTokenResult;

            // ValidateToken throws when the token fails any enabled check, so the code below runs
            // only for a valid token; the returned principal is not used.
            tokenHandler.ValidateToken(configuration.JwtTokenString, validationParameters, out validatedTokenResult);

            if (validatedTokenResult != null)
            {
                JwtSecurityToken jwtSecurityToken = validatedTokenResult as JwtSecurityToken;

                if (jwtSecurityToken != null)
                {
                    tokenResponse.JwtPayload = jwtSecurityToken.Payload;
                }

                // The key id is null when the matched signing key has none.
                tokenResponse.JwtKid = validatedTokenResult.SigningKey?.KeyId;
            }

            //Check for nonce parameter in case of OpenId Connect
            ValidateJwtNonce(configuration, tokenResponse);
        }

        private static void ValidateJwtNonce(JwtValidatorConfiguration configuration, TokenResponse tokenResponse)
        {
            // Takes the first claim whose type is exactly "nonce"; the result is null when there
            // is no payload or no such claim.
            string nonceParameterForResponse = tokenResponse.JwtPayload?.Claims?.FirstOrDefault(j => { return j.Type.Equals("nonce"); })?.Value;

            if (configuration.EnforceNonceValidation)
            {
                if (string.IsNullOrWhiteSpace(nonceParameterForResponse))
                {
                    throw new GenericOAuthClientException(ErrorCode.NonceParameterValidationFailed, OAuthLogMessages.NoNonceParameterInJwtToken);
                }

                if (string.IsNullOrWhiteSpace(configuration.NonceParameter))
                {
                    throw new GenericOAuthClientException(ErrorCode.NonceParameterValidationFailed, OAuthLogMessages.NoNonceParameterProvided);
                }
            }

            // This applies even without enforcement. If the token carries nonce "abc" and
            // NonceParameter is null or "xyz", the values differ and this throws. If the token has
            // no nonce, it passes.
            if (!string.IsNullOrWhiteSpace(nonceParameterForResponse) && !nonceParameterForResponse.Equals(configuration.NonceParameter, System.StringComparison.InvariantCulture))
            {
                throw new GenericOAuthClientException(ErrorCode.NonceParameterValidationFailed, OAuthLogMessages.DifferentNonceParameters);
            }
        }
    }
}
