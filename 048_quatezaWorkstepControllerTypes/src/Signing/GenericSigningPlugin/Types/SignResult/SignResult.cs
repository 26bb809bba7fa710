/*
 * Extends AutomaticSignResult, keeping its signature bytes and audit-trail map, and adds the
 * display and transaction fields also found on BaseSigningPrepareResult plus a SignStatus.
 */
using System;
using System.Collections.Generic;
using quateza.WorkstepController.Types.Signing.GenericSigningPlugin.Types.DataFields;
using quateza.WorkstepController.Types.Signing.GenericSigningPlugin.Types.Enums;

namespace quateza.WorkstepController.Types.Signing.GenericSigningPlugin.Types.SignResult
{
    public class SignResult : AutomaticSignResult
    {
        public List<SignerDataField> DataFields { get; set; } = new List<SignerDataField>();

        /// <summary>
        /// This map is declared here, not inherited, because SignResult does not derive from
        /// BasePrepareResult; code handling both kinds must read each separately.
        /// </summary>
        public Dictionary<string, string> AdditionalPluginInformation { get; set; } = new Dictionary<string, string>();

        public string ExternalUri { get; set; }
        public string LocalizedPrimaryButtonText { get; set; }
        public DateTime? TransactionExpiration { get; set; }
        public string LocalizedTitle { get; set; }
        public string LocalizedSubtitle { get; set; }
        public SignStatus SignStatus { get; set; }
    }
}
