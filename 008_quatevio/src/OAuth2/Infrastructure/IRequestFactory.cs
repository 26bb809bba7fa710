using RestSharp;

namespace OAuth2.Infrastructure
{
    /// <summary>
    /// Interface IRequestFactory. Implements access to RestSharp IRestClient and IRestRequest.
    /// </summary>
    public interface IRequestFactory
    {
        /// <summary>
        /// Creates the new instance of IRestClient object.
        /// </summary>
        /// <returns>IRestClient. The client without base URI.</returns>
        IRestClient CreateClient();

        /// <summary>
        /// Creates the new instance of IRestRequest object without resource.
        /// </summary>
        /// <returns>IRestRequest object without resource.</returns>
        IRestRequest CreateRequest();
    }
}
