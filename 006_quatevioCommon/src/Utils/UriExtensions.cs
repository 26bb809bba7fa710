/*
 * Merges extra query parameters into a URI and reads the user name and password from its user-info
 * part. Each string overload parses the text into a Uri and passes it to the matching Uri
 * overload, which parses the current query, sets each given key and writes the query back through
 * UriBuilder.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Web;

namespace quatevio.Common.Utils
{
    public static class UriExtensions
    {
        public static string AddQueryParameters(this string uri, NameValueCollection parameters)
        {
            // new Uri throws UriFormatException when the text is not an absolute URI.
            return AddQueryParameters(new Uri(uri), parameters).ToString();
        }

        public static Uri AddQueryParameters(this Uri uri, NameValueCollection parameters)
        {
            if (parameters == null)
                return uri;

            var uriBuilder = new UriBuilder(uri);
            NameValueCollection query = HttpUtility.ParseQueryString(uriBuilder.Query);

            // A given key replaces any value already present, so ?a=1 plus a=2 and b=3 yields
            // ?a=2&b=3.
            foreach (string key in parameters.AllKeys)
                query[key] = parameters[key];

            // ToString on the parsed collection URL-encodes keys and values as it rebuilds the
            // query text.
            uriBuilder.Query = query.ToString();
            return uriBuilder.Uri;
        }

        public static string AddQueryParameters(this string uri, IEnumerable<KeyValuePair<string, string>> parameters)
        {
            return AddQueryParameters(new Uri(uri), parameters).ToString();
        }

        public static Uri AddQueryParameters(this Uri uri, IEnumerable<KeyValuePair<string, string>> parameters)
        {
            if (parameters == null)
                return uri;

            var uriBuilder = new UriBuilder(uri);
            NameValueCollection query = HttpUtility.ParseQueryString(uriBuilder.Query);

            foreach (KeyValuePair<string, string> parameter in parameters)
                query[parameter.Key] = parameter.Value;

            uriBuilder.Query = query.ToString();
            return uriBuilder.Uri;
        }

        public static string GetUsername(this Uri uri)
        {
            if (uri == null || string.IsNullOrWhiteSpace(uri.UserInfo))
                return string.Empty;

            // The user name is the text before the first colon, URL-decoded, so user%40x:pw gives
            // user@x.
            string[] userInfoParts = uri.UserInfo.Split(':');
            if (userInfoParts.Length == 0)
                return string.Empty;

            return HttpUtility.UrlDecode(userInfoParts[0]);
        }

        public static string GetPassword(this Uri uri)
        {
            if (uri == null || string.IsNullOrWhiteSpace(uri.UserInfo))
                return string.Empty;

            string[] userInfoParts = uri.UserInfo.Split(':');
            if (userInfoParts.Length <= 1)
                return string.Empty;

            // Only the segment between the first and second colon is returned, decoded, so
            // user:a:b gives a.
            return HttpUtility.UrlDecode(userInfoParts[1]);
        }

        public static void GetUsernameAndPassword(this Uri uri, out string userName, out string password)
        {
            // Both outputs start empty, so callers get non-null strings even when there is no user
            // info.
            userName = string.Empty;
            password = string.Empty;

            if (uri == null || string.IsNullOrWhiteSpace(uri.UserInfo))
                return;

            string[] userInfoParts = uri.UserInfo.Split(':');

            if (userInfoParts.Length != 0)
                userName = HttpUtility.UrlDecode(userInfoParts[0]);

            if (userInfoParts.Length > 1)
                password = HttpUtility.UrlDecode(userInfoParts[1]);
        }
    }
}
