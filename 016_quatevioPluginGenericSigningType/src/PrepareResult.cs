namespace quatevio.Plugin.GenericSigning.Types.v1.Types
{
    using quatevio.Plugin.GenericSigning.Types.v1.Types.DataFields;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Result of the Prepare which is used for the <see cref="SignInformation"/>
    /// </summary>
    public class AutomaticPrepareResult
    {
        /// <summary>
        /// Additional Information the plugin wants to use in future methods
        /// </summary>
        public Dictionary<string, string> AdditionalPluginInformation { get; set; }

        /// <summary>
        /// Certificate which will be used in the sign call
        /// </summary>
        public byte[] Certificate { get; set; }

        /// <summary>
        /// Appearance of the Signature for which the signature will be validated
        /// </summary>
        public byte[] SignatureAppearance { get; set; }

        /// <summary>
        /// Audit Trail Information
        /// </summary>
        public Dictionary<string, string> AuditTrailInformation { get; set; }
    }

    /// <summary>
    /// Result of the Prepare which is used for the <see cref="SignInformation"/>
    /// </summary>
    public class PrepareResult : AutomaticPrepareResult
    {
        /// <summary>
        /// Additional Data Fields
        /// </summary>
        public List<SignerDataField> DataFields { get; set; }

        /// <summary>
        /// External URI the user gets navigated to
        /// </summary>
        public string ExternalUri { get; set; }

        /// <summary>
        /// Localized Primary Button Text
        /// </summary>
        public string LocalizedPrimaryButtonText { get; set; }

        /// <summary>
        /// Transaction Timeout
        /// </summary>
        public DateTime? TransactionExpiration { get; set; }

        /// <summary>
        /// Localized Subtitle
        /// </summary>
        public string LocalizedSubtitle { get; set; }

        /// <summary>
        /// Localized message for the SignStream Webpage
        /// </summary>
        public string LocalizedWaitingForSuccessAuthenticationMessage { get; set; }

        /// <summary>
        /// Next Action<see cref="Types.NextAction"/> for the next step in the Sealing process
        /// </summary>
        public NextAction NextAction { get; set; }
    }

    /// <summary>
    /// Next action which defines the behavior of the Sealing Process after the Prepare has finished
    /// </summary>
    public enum NextAction
    {
        /// <summary>
        /// Another Prepare Event should be called
        /// </summary>
        CallPluginPrepare = 1,

        /// <summary>
        /// The Sign Event should be called
        /// </summary>
        CallPluginSign = 2,

        /// <summary>
        /// Wait until the User Authentication finishes
        /// </summary>
        CallPluginGetAuthenticationStatus = 3,

        /// <summary>
        /// The SignStream default Sign process should be started
        /// </summary>
        SignWithDefault = 4,

        /// <summary>
        /// The Sealing process should be canceled
        /// </summary>
        Cancel = 5,
    }
}
