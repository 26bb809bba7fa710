/*
 * Extends AutomaticSignResult, so it also has Signature and AuditTrailInformation, and adds an
 * external URI, signer data fields, plugin information, localized texts, a nullable expiration and
 * a SignStatus; the collections start empty.
 */
using System;
using System.Collections.Generic;
using quatevio.Plugin.GenericSigning.Types.v3.Types.DataFields;
using quatevio.Plugin.GenericSigning.Types.v3.Types.Enums;

namespace quatevio.Plugin.GenericSigning.Types.v3.Types.SignResult
{
    public class SignResult : AutomaticSignResult
    {
        public string ExternalUri { get; set; }
        public List<SignerDataField> DataFields { get; set; } = new List<SignerDataField>();
        public Dictionary<string, string> AdditionalPluginInformation { get; set; } = new Dictionary<string, string>();

        public string LocalizedPrimaryButtonText { get; set; }
        public DateTime? TransactionExpiration { get; set; }
        public string LocalizedTitle { get; set; }
        public string LocalizedSubtitle { get; set; }

        public SignStatus SignStatus { get; set; }
    }
}
