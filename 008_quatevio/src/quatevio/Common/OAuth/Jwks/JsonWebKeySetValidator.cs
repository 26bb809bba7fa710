/*
 * Parses JWKS JSON into a JsonWebKeySet and rejects any set from which no signing keys can be
 * obtained, reporting both cases as GenericOAuthClientException.
 */
using System;
using Microsoft.IdentityModel.Tokens;

namespace quatevio.Common.OAuth.Jwks
{
    public static class JsonWebKeySetValidator
    {
        public static JsonWebKeySet Validate(string jwksString)
        {
            try
            {
                var jwks = new JsonWebKeySet(jwksString);
                // A document that parses but yields zero signing keys, such as {"keys":[]}, fails
                // with JwksIncludesNoSigningKey.
                if (jwks.GetSigningKeys().Count == 0)
                {
                    throw new GenericOAuthClientException(
                        ErrorCode.JwksIncludesNoSigningKey,
                        OAuthLogMessages.InvalidJwksProvided
                    );
                }

                return jwks;
            }
            catch (GenericOAuthClientException)
            {
                throw;
            }
            catch (Exception e)
            {
                // Malformed JSON and other parse failures become InvalidJwksProvided, with the
                // cause kept as the inner exception.
                throw new GenericOAuthClientException(
                    ErrorCode.InvalidJwksProvided,
                    OAuthLogMessages.InvalidJwksProvided,
                    e
                );
            }
        }
    }
}
