/*
 * Holds every input JwtValidator.ValidateJwtToken reads: the raw token, the signing key set, the
 * expected audience and issuers, and the nonce settings. It is a plain mutable holder with no
 * checks of its own, so the caller must set the token string and the key set before validating.
 */
using System.Collections.Generic;
using Microsoft.IdentityModel.Tokens;

namespace quatevio.Common.OAuth.JwtValidator
{
    public class JwtValidatorConfiguration
    {
        private string _JwtTokenString;
        private JsonWebKeySet _Jwks;
        private string _ClientId;
        private List<string> _Issuers;
        /// <summary>
        /// When this is null, validation uses a new default parameters object. When it is set,
        /// validation writes to it directly.
        /// </summary>
        private TokenValidationParameters _TokenValidationParameters;
        private string _NonceParameter;
        private bool _EnforceNonceValidation;

        public JwtValidatorConfiguration()
        {
        }

        public string JwtTokenString
        {
            get { return _JwtTokenString; }
            set { _JwtTokenString = value; }
        }

        public JsonWebKeySet Jwks
        {
            get { return _Jwks; }
            set { _Jwks = value; }
        }

        public string ClientId
        {
            get { return _ClientId; }
            set { _ClientId = value; }
        }

        /// <summary>
        /// A null or empty list disables issuer checking for the call.
        /// </summary>
        public List<string> Issuers
        {
            get { return _Issuers; }
            set { _Issuers = value; }
        }

        public TokenValidationParameters TokenValidationParameters
        {
            get { return _TokenValidationParameters; }
            set { _TokenValidationParameters = value; }
        }

        /// <summary>
        /// Compared with the token's nonce claim using an exact invariant-culture match.
        /// </summary>
        public string NonceParameter
        {
            get { return _NonceParameter; }
            set { _NonceParameter = value; }
        }

        /// <summary>
        /// Defaults to false. When true, both the token's nonce claim and NonceParameter must be
        /// non-blank.
        /// </summary>
        public bool EnforceNonceValidation
        {
            get { return _EnforceNonceValidation; }
            set { _EnforceNonceValidation = value; }
        }
    }
}
