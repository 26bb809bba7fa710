/*
 * Default IRequestFactory that creates a new RestClient and a new RestRequest on each call, with
 * no shared state.
 */
using RestSharp;

namespace OAuth2.Infrastructure
{
    public class RequestFactory : IRequestFactory
    {
        public IRestClient CreateClient()
        {
            return new RestClient();
        }

        public IRestRequest CreateRequest()
        {
            return new RestRequest();
        }
    }
}
