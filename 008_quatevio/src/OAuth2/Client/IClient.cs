using quatevio.Common.OAuth.Configuration;
using OAuth2.Configuration;
using OAuth2.Models;

namespace OAuth2.Client
{
    /// <summary>
    /// Interface IClient. Implemented by specific clients.
    /// </summary>
    public interface IClient
    {
        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>The name.</value>
        string Name { get; }

        /// <summary>
        /// Gets the login link.
        /// </summary>
        /// <param name="state">The state.</param>
        /// <returns>System.String.</returns>
        string GetLoginLinkUri(string state, string nonceParameter);

        /// <summary>
        /// Gets the state.
        /// </summary>
        /// <value>The state.</value>
        string State { get; }

        /// <summary>
        /// Gets the user information.
        /// </summary>
        /// <param name="parameters">The request parameters.</param>
        /// <returns>UserInfo.</returns>
        UserInfo GetUserInfo(RequestPayloadParameters parameters);

        /// <summary>
        /// Gets the configuration.
        /// </summary>
        /// <value>The configuration.</value>
        IClientConfiguration Configuration { get; }
    }
}
