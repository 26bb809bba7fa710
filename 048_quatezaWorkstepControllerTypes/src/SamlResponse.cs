using System.Collections.Generic;
using System.Runtime.Serialization;

namespace quateza.WorkstepController.Types
{
    /// <summary>
    /// Serializable login result from an identity provider, holding assertion values and request
    /// server variables per workstep.
    /// </summary>
    [DataContract]
    public class SamlResponse
    {
        public const string SamlResponseKey = "SamlResponseKey";

        /// <summary>
        /// Both dictionaries start empty so callers can add entries without null checks.
        /// </summary>
        public SamlResponse()
        {
            AssertionContents = new Dictionary<string, string>();
            ServerVariables = new Dictionary<string, string>();
        }

        /// <summary>
        /// Gets or sets the complete AssertionContents from the SAML response.
        /// </summary>
        [DataMember]
        public Dictionary<string, string> AssertionContents { get; set; }

        /// <summary>
        /// Gets or sets the complete ServerVariables from the HTTP request.
        /// </summary>
        [DataMember]
        public Dictionary<string, string> ServerVariables { get; set; }

        /// <summary>
        /// Gets or sets the WorkstepId.
        /// </summary>
        [DataMember]
        public string WorkstepId { get; set; }

        /// <summary>
        /// Kept as a string, so its format is set by whoever fills it.
        /// </summary>
        [DataMember]
        public string ExpirationTimeInUtc { get; set; }
    }
}
