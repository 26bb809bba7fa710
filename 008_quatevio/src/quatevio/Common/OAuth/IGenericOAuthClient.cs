#region

using System.Collections.Generic;
using OAuth2.Client;

#endregion

namespace quatevio.Common.OAuth
{
    /// <summary>
    ///     Interface of GenericOAuthClient class.
    ///     This class is needed for support Dependency Injection patterns.
    /// </summary>
    public interface IGenericOAuthClient
    {
        /// <summary>
        /// The nonce should be the value from GenerateNonceParameter that was sent in the
        /// authorization request.
        /// </summary>
        TokenResponse GetToken(Configuration.RequestPayloadParameters parameters, string nonce);

        /// <summary>
        /// This needs a prior successful GetToken call, because it uses the access token and token
        /// type obtained there.
        /// </summary>
        List<AdditionalResource> ExecuteAdditionalResources(bool allowUnreachableOAuthResourceUris);

        string GenerateNonceParameter();
    }
}
