/*
 * Builds RestSharp clients and requests from an Endpoint. The client gets the endpoint's base URI,
 * and the request gets its resource path and HTTP method, which defaults to GET.
 */
using OAuth2.Client;
using RestSharp;
using System;

namespace OAuth2.Infrastructure
{
    public static class RequestFactoryExtensions
    {
        public static IRestClient CreateClient(this IRequestFactory factory, Endpoint endpoint)
        {
            var client = factory.CreateClient();
            // new Uri throws if BaseUri is null or is not an absolute URI, so a bad endpoint fails
            // here rather than at execution.
            client.BaseUrl = new Uri(endpoint.BaseUri);
            return client;
        }

        public static IRestRequest CreateRequest(this IRequestFactory factory, Endpoint endpoint)
        {
            // The endpoint-only overload passes GET as the method.
            return factory.CreateRequest(endpoint, Method.GET);
        }

        public static IRestRequest CreateRequest(this IRequestFactory factory, Endpoint endpoint, Method method)
        {
            var request = factory.CreateRequest();
            request.Resource = endpoint.Resource;
            request.Method = method;
            return request;
        }
    }
}
