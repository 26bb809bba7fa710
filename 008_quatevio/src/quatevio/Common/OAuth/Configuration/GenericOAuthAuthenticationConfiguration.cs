using OAuth2.Client;
using OAuth2.Configuration;
using System;
using System.Collections.Generic;

namespace quatevio.Common.OAuth.Configuration
{
    public class GenericOAuthAuthenticationConfiguration : IClientConfiguration
    {
        /// <summary>
        /// Authorization uri
        /// </summary>
        public string AuthorizationUri { get; set; }

        /// <summary>
        /// Token exchange uri
        /// </summary>
        public string TokenUri { get; set; }

        /// <summary>
        /// Starts empty rather than null, so callers can add entries without a null check.
        /// </summary>
        public List<ResourceUri> ResourceUris { get; set; } = new List<ResourceUri>();

        /// <summary>
        /// Name of client type (public or confidential)
        /// </summary>
        public string ClientTypeName { get; set; }

        /// <summary>
        /// Client id
        /// </summary>
        public string ClientId { get; set; }

        /// <summary>
        /// Client secret
        /// </summary>
        public string ClientSecret { get; set; }

        /// <summary>
        /// Indicates whether client is public or confidential
        /// </summary>
        public string ClientPublic { get; set; }

        /// <summary>
        /// Access scope
        /// </summary>
        public string Scope { get; set; }

        /// <summary>
        /// Indicates whether user authentication is enabled
        /// </summary>
        public bool IsEnabled { get; set; }
        public string RedirectUri { get; set; }
        public JwtValidationConfiguration JwtValidationConfiguration { get; set; }

        public class ResourceUri
        {
            public Uri Uri { get; set; }

            public string AccessTokenParamName { get; set; }

            public List<KeyValuePair<string, string>> Fields { get; set; }

            public Endpoint EndPoint => new Endpoint { BaseUri = Uri.GetLeftPart(UriPartial.Authority), Resource = Uri.PathAndQuery };
        }
    }
}
