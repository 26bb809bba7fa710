/*
 * Sets where JWKS signing keys are fetched from, with defaults of a 5000 ms request timeout and a
 * 1440-minute cache.
 */
using System;

namespace quatevio.Common.OAuth.Configuration
{
    public class JwksConfiguration
    {
        public Uri JwksUri { get; set; }

        public int JwksUriRequestTimeoutInMilliSeconds { get; set; } = 5000;

        public int JwksCacheDurationInMinutes { get; set; } = 24 * 60;
    }
}
