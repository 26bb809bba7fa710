/*
 * Turns an application-relative path that starts with ~ into an absolute URL built from the
 * current ASP.NET request, and returns any other string unchanged.
 */
using System;
using System.Web;

namespace OAuth2.Infrastructure
{
    public static class UriUtility
    {
        public static String ToAbsolute(String uri)
        {
            if (!uri.StartsWith("~"))
            {
                return uri;
            }

            if (HttpContext.Current == null)
            {
                throw new ApplicationException("No current HTTP context");
            }

            uri = uri.Substring(1);
            var context = HttpContext.Current.Request;
            return "{0}://{1}{2}{3}".Fill(
                context.Url.Scheme,
                context.Url.Authority,
                context.ApplicationPath == "/" ? null : context.ApplicationPath,
                uri);
        }
    }
}
