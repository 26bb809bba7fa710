/*
 * Groups JWT validation settings: the key source, accepted issuers, which checks to run, and
 * whether nonce validation is enforced.
 */
using System.Collections.Generic;

namespace quatevio.Common.OAuth.Configuration
{
    public class JwtValidationConfiguration
    {
        public JwksConfiguration JwksConfiguration { get; set; }

        public List<string> Issuers { get; set; }

        public TokenValidationParametersConfiguration TokenValidationParametersConfiguration { get; set; }

        public bool EnforceNonceValidation { get; set; }
    }
}
