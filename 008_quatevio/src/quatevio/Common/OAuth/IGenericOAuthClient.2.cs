/*
 * Declares the contract for an OAuth client that runs extra resource calls, obtains a token from
 * request parameters and a nonce, and creates nonce values, along with two error-code enums.
 */
using quatevio.Common.OAuth.Configuration;
using System.Collections.Generic;

namespace quatevio.Common.OAuth
{
    public interface IGenericOAuthClient
    {
        List<AdditionalResource> ExecuteAdditionalResources(bool allowUnreachableOAuthResourceUris);
        TokenResponse GetToken(RequestPayloadParameters parameters, string nonceParameter);
        string GenerateNonceParameter();
    }

    /// <summary>
    /// Member names are lowercase with underscores because PreparedUnexpectedResponseException maps
    /// response error text onto them with a case-sensitive Enum.TryParse, so renaming a member
    /// stops that text from matching.
    /// </summary>
    public enum AccessTokenErrorCode
    {
        invalid_request,
        invalid_client,
        invalid_grant,
        unauthorized_client,
        unsupported_grant_type,
        invalid_scope
    }

    public enum ErrorCode
    {
        GenericError,
        AuthorizationUriMissing,
        TokenUriMissing,
        InvalidJwksProvided,
        JwksIncludesNoSigningKey,
        NoRequiredJwtInGetTokenCall,
        JwtValidationFailed,
        DownloadJwksFailed,
        NonceParameterValidationFailed,
        UnsupportedTokenType
    }
}
