/*
 * Keeps downloaded JSON Web Key Sets in the process-wide HttpRuntime.Cache, keyed by JWKS URI, so
 * repeated lookups skip the download until the entry expires. Downloads go through the injected
 * IJsonWebKeySetCaller.
 */
#region

using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Caching;
using Microsoft.IdentityModel.Tokens;
using quatevio.Common.OAuth.Configuration;

#endregion

namespace quatevio.Common.OAuth.Jwks
{
    public class JsonWebKeySetCache
    {
        private readonly IJsonWebKeySetCaller jsonWebKeySetCaller;

        public JsonWebKeySetCache(IJsonWebKeySetCaller jsonWebKeySetCaller)
        {
            // A null caller falls back to the default HTTP caller.
            this.jsonWebKeySetCaller = jsonWebKeySetCaller ?? new JsonWebKeySetCaller();
        }

        public static string CacheJwksPrefix = "Quatevio.Common.OAuth.Jwks.JsonWebKeySetCache.GetJsonWebKeySet->";

        private IJsonWebKeySetCaller GetJsonWebKeySetCaller()
        {
            return jsonWebKeySetCaller;
        }

        /// <summary>
        /// Returns null when no JWKS URI is set. forceReload skips the lookup but still stores the
        /// fresh result, replacing the old entry. A failed download throws before Insert, so the
        /// existing entry is left as it was.
        /// </summary>
        public KeyValuePair<string, JsonWebKeySet>? GetJsonWebKeySet(JwksConfiguration jwksConfiguration, bool forceReload)
        {
            if (jwksConfiguration.JwksUri == null)
            {
                return null;
            }

            KeyValuePair<string, JsonWebKeySet> keyValuePair;

            var encodedString = HttpUtility.HtmlEncode(jwksConfiguration.JwksUri);
            // The fixed prefix plus the HTML-encoded URI gives each URI its own entry.
            string cacheKey = CacheJwksPrefix + encodedString;

            if (!forceReload)
            {
                var cacheEntry = HttpRuntime.Cache.Get(cacheKey);
                if (cacheEntry is KeyValuePair<string, JsonWebKeySet>)
                {
                    keyValuePair = (KeyValuePair<string, JsonWebKeySet>) cacheEntry;
                    return keyValuePair;
                }
            }

            keyValuePair = GetJsonWebKeySetCaller().CallJwksUri(jwksConfiguration);
            // The expiry is absolute, JwksCacheDurationInMinutes after storage, and reads do not
            // extend it.
            HttpRuntime.Cache.Insert(
                cacheKey,
                keyValuePair,
                null,
                DateTime.UtcNow.AddMinutes(jwksConfiguration.JwksCacheDurationInMinutes),
                Cache.NoSlidingExpiration
            );

            return keyValuePair;
        }
    }
}
