/*
 * Reads a required value from a NameValueCollection and throws UnexpectedResponseException,
 * carrying the response and the key, when the value is null, empty or whitespace.
 */
using OAuth2.Client;
using RestSharp;
using System;
using System.Collections.Specialized;

namespace OAuth2.Infrastructure
{
    public static class NameValueCollectionExtensions
    {
        public static String GetOrThrowUnexpectedResponse(this NameValueCollection collection,
            IRestResponse response, String key)
        {
            var res = collection[key];
            // IsEmpty also covers null, so an absent key throws instead of returning null.
            if (res.IsEmpty())
            {
                throw new UnexpectedResponseException(response, key);
            }
            return res;
        }
    }
}
