/*
 * Executes a request and throws UnexpectedResponseException unless the body has non-whitespace
 * content and the status is 200 OK or 201 Created.
 */
using OAuth2.Client;
using RestSharp;

namespace OAuth2.Infrastructure
{
    public static class RestClientExtensions
    {
        public static IRestResponse ExecuteAndVerify(this IRestClient client, IRestRequest request)
        {
            var response = client.Execute(request);
            if (response.Content.IsEmpty() ||
                (response.StatusCode != System.Net.HttpStatusCode.OK && response.StatusCode != System.Net.HttpStatusCode.Created))
            {
                // The exception carries the whole response, so its status and content stay
                // available to the catcher.
                throw new UnexpectedResponseException(response);
            }
            return response;
        }
    }
}
