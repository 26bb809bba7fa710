namespace quatevio.Plugin.GenericSigning.Types.v1.Types
{
    using System.Collections.Generic;
    using System.Xml.Linq;

    /// <summary>
    /// Information used during the Prepare
    /// </summary>
    public class PrepareInformation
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
        /// Currently used Language
        /// </summary>
        public string UsedLanguage { get; set; }

        /// <summary>
        /// Unique Identifier for a Workstep within a Transaction
        /// </summary>
        public string WorkstepId { get; set; }

        /// <summary>
        /// Algorithm used to generate the Hash used for the signature
        /// </summary>
        public string HashType { get; set; }

        /// <summary>
        /// Partial Code which must be verified on the SignStream Webpage
        /// </summary>
        public string LocalizedTransactionCodeMessage { get; set; }
    }
}
