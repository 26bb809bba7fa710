/*
 * Plain result holder pairing an AuthenticationStatus value with two string dictionaries that
 * start empty, so callers can add entries without a null check first.
 */
using System.Collections.Generic;
using quatevio.Plugin.GenericSigning.Types.v3.Types.Enums;

namespace quatevio.Plugin.GenericSigning.Types.v3.Types
{
    public class AuthenticationStatusResult
    {
        public AuthenticationStatus AuthenticationStatus { get; set; }

        public Dictionary<string, string> AdditionalPluginInformation { get; set; } = new Dictionary<string, string>();
        public Dictionary<string, string> AuditTrailInformation { get; set; } = new Dictionary<string, string>();

    }
}
