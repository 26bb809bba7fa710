namespace quatevio.Plugin.GenericSigning.Types.v1.Types
{
    using quatevio.Plugin.GenericSigning.Types.Common;
    using quatevio.Plugin.GenericSigning.Types.v1.Types.DataFields;
    using System;
    using System.Collections.Generic;
    using System.Xml.Linq;

    /// <summary>
    /// Information used during the Sign
    /// </summary>
    public class SignInformation
    {
        /// <summary>
        /// List of all <see cref="DataFieldsForSender"/> and their values
        /// </summary>
        public Dictionary<string, string> DataFieldValues { get; set; }

        /// <summary>
        /// Additional Plugin Information
        /// </summary>
        public Dictionary<string, string> AdditionalPluginInformation { get; set; }

        /// <summary>
        /// Additional Information from the Client
        /// </summary>
        public XElement AdditionalClientWorkstepInformation { get; set; }

        /// <summary>
        /// Unique Identifier for the Transaction for which the Prepare is called
        /// </summary>
        public string TransactionId { get; set; }

        /// <summary>
        /// Document Hash which must be signed
        /// </summary>
        public byte[] DocumentHash { get; set; }

        /// <summary>
        /// Currently used Language
        /// </summary>
        public string UsedLanguage { get; set; }

        /// <summary>
        /// Unique Identifier for a Workstep within a Transaction
        /// </summary>
        public string WorkstepId { get; set; }

        /// <summary>
        /// Algorithm used to generate the hash which must be signed
        /// </summary>
        public string HashType { get; set; }
    }

    /// <summary>
    /// Result of the Sign
    /// </summary>
    public class AutomaticSignResult
    {
        /// <summary>
        /// Signature
        /// </summary>
        public byte[] Signature { get; set; }

        /// <summary>
        /// Audit Trail Information
        /// </summary>
        public Dictionary<string, string> AuditTrailInformation { get; set; }
    }

    /// <summary>
    /// Result of the Sign
    /// </summary>
    public class SignResult : AutomaticSignResult
    {
        /// <summary>
        /// Additional Data Fields
        /// </summary>
        public List<SignerDataField> DataFields { get; set; }

        /// <summary>
        /// Additional Information the plugin wants to use in future methods
        /// </summary>
        public Dictionary<string, string> AdditionalPluginInformation { get; set; }

        /// <summary>
        /// External URI which the User gets navigated to
        /// </summary>
        public string ExternalUri { set; get; }

        /// <summary>
        /// Localized Primary Button Text
        /// </summary>
        public string LocalizedPrimaryButtonText { get; set; }

        /// <summary>
        /// Transaction Timeout
        /// </summary>
        public DateTime? TransactionExpiration { get; set; }

        /// <summary>
        /// Localized Sub Title
        /// </summary>
        public string LocalizedSubtitle { get; set; }

        /// <summary>
        /// Sign status
        /// </summary>
        public SignStatus SignStatus { get; set; }
    }

    /// <summary>
    /// Defines the next sign status after the sign has finished.
    /// </summary>
    public enum SignStatus
    {
        /// <summary>
        /// The sign process should be executed again.
        /// The Quatevio server marks this workstep as unfinished for another round of signing.
        /// </summary>
        CallSignAgain = 1,

        /// <summary>
        /// The sealing process is finished if all other worksteps are finished.
        /// The quatevio server marks this workstep als finished.
        /// </summary>
        Finished = 2,

        /// <summary>
        /// The sealing process is canceled.
        /// </summary>
        Canceled = 3
    }
}
