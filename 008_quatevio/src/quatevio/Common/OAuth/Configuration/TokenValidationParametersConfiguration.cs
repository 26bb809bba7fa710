/*
 * Three switches for audience, issuer and lifetime checks; all default to false.
 */
namespace quatevio.Common.OAuth.Configuration
{
    public class TokenValidationParametersConfiguration
    {
        public bool ValidateAudience { get; set; }

        public bool ValidateIssuer { get; set; }

        public bool ValidateLifetime { get; set; }
    }
}
