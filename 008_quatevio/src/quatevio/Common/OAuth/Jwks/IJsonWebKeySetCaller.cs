/*
 * Declares one call that turns a JwksConfiguration into a JsonWebKeySet paired with a string.
 */
using quatevio.Common.OAuth.Configuration;
using System.Collections.Generic;

namespace quatevio.Common.OAuth.Jwks
{
    public interface IJsonWebKeySetCaller
    {
        KeyValuePair<string, Microsoft.IdentityModel.Tokens.JsonWebKeySet> CallJwksUri(JwksConfiguration jwksConfiguration);
    }
}
