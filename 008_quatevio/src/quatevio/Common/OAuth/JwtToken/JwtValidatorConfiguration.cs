/*
 * Carries the inputs of one ID token validation from GenericOAuthClient to
 * JwtTokenHelper.ValidateJwtToken: the token text, key set, expected audience, issuers and nonce,
 * and the handler's parameters. It is a plain bag of get/set properties with no checks of its own.
 */
using System.Collections.Generic;
using Microsoft.IdentityModel.Tokens;

namespace quatevio.Common.OAuth.JwtToken
{
    public class JwtValidatorConfiguration
    {
        private string jwtTokenString;
        /// <summary>
        /// Must be non-null when validating, since the helper reads its Keys.
        /// </summary>
        private JsonWebKeySet jwks;
        /// <summary>
        /// Becomes the valid audience when audience validation is on.
        /// </summary>
        private string clientId;
        /// <summary>
        /// A null or empty list disables issuer validation in the helper.
        /// </summary>
        private List<string> issuers;
        /// <summary>
        /// Modified in place by the helper; if null, the helper starts from library defaults
        /// instead.
        /// </summary>
        private TokenValidationParameters tokenValidationParameters;
        /// <summary>
        /// Compared exactly with the token's nonce claim whenever that claim is present.
        /// </summary>
        private string nonceParameter;
        /// <summary>
        /// When true, both the token's nonce claim and NonceParameter must be non-blank.
        /// </summary>
        private bool enforceNonceValidation;
        
        public JwtValidatorConfiguration()
        {
        }

        public string JwtTokenString
        {
            get
            {
                return jwtTokenString;
            }

            set
            {
                jwtTokenString = value;
            }
        }

        public JsonWebKeySet Jwks
        {
            get
            {
                return jwks;
            }

            set
            {
                jwks = value;
            }
        }

        public string ClientId
        {
            get
            {
                return clientId;
            }

            set
            {
                clientId = value;
            }
        }

        public List<string> Issuers
        {
            get
            {
                return issuers;
            }

            set
            {
                issuers = value;
            }
        }

        public TokenValidationParameters TokenValidationParameters
        {
            get
            {
                return tokenValidationParameters;
            }

            set
            {
                tokenValidationParameters = value;
            }
        }

        public string NonceParameter
        {
            get
            {
                return nonceParameter;
            }

            set
            {
                nonceParameter = value;
            }
        }

        public bool EnforceNonceValidation
        {
            get
            {
                return enforceNonceValidation;
            }

            set
            {
                enforceNonceValidation = value;
            }
        }
    }
}
