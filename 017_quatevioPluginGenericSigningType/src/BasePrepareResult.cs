using quatevio.Plugin.GenericSigning.Types.v1.Types;
using quatevio.Plugin.GenericSigning.Types.v1.Types.DataFields;
using System;
using System.Collections.Generic;

namespace quatevio.Plugin.GenericSigning.Types.v2.Types
{
    /// <summary>
    /// Represents the preparation result of the external page (electronic signature)
    /// </summary>
    public abstract class BasePrepareResult : BaseAutomaticPrepareResult
    {
        /// <summary>
        /// A list that can contain the fields needed for subsequent signing. For example, in the case of OTP signatures, it can contain a phone number or email address; or in the case of SPID, it can include the chosen authentication method. This information is individualized for the user being processed and is generated when the page is loaded. It remains unchanged until the page is refreshed.
        /// </summary>
        public List<SignerDataField> DataFields { get; set; }
        /// <summary>
        /// The URI address to open, also known as a deep link, which can be used to open an external signature app.
        /// </summary>
        public string ExternalUri { get; set; }
        /// <summary>
        /// The text for the primary call-to-action button, typically labeled as 'CONFIRM'. This button is responsible for advancing the workflow: if this action is necessary, it must be performed to proceed; if this action is not necessary, then no action is required.
        /// </summary>
        public string LocalizedPrimaryButtonText { get; set; }
        /// <summary>
        /// The expiration date for the transaction, based on the electronic signature service utilized.
        /// </summary>
        public DateTime? TransactionExpiration { get; set; }
        /// <summary>
        /// The text for the subtitle to be displayed on the page, specifically near the confirmation button.
        /// </summary>
        public string LocalizedSubtitle { get; set; }
        /// <summary>
        /// The text of the message displayed while waiting for the user to complete the external signature page.
        /// </summary>
        public string LocalizedWaitingForSuccessAuthenticationMessage { get; set; }
        /// <summary>
        /// Indicates whether further actions are required to complete the signing process.
        /// </summary>
        public NextAction NextAction { get; set; }
    }
}
