namespace quateza.WorkstepController.Types.Signing.GenericSigningPlugin.Types
{
    using System.Collections.Generic;

    /// <summary>
    /// Summarizes the current authentication status of client.
    /// </summary>
    public class AuthenticationStatusResult
    {
        /// <summary>
        /// Gets or sets the current status of the authentication.  Status may be FINISHED, CANCELLED, ERROR or RUNNING
        /// as described in <see cref="Enums.AuthenticationStatus"/>
        /// </summary>
        public Enums.AuthenticationStatus AuthenticationStatus { get; set; }

        /// <summary>
        /// Gets or sets the AdditionalIdentificationInformation. It contains Key-Value pairs that typically apply to certificate
        /// based identification providers. May be null
        /// </summary>
        /// <value>Dictionary<string,string>.</value>
        public Dictionary<string, string> AdditionalPluginInformation { get; set; } = new Dictionary<string, string>();

        /// <summary>
        /// Gets or sets the AuditTrailInformation. It contains Key-Value pairs that will be added to an audit trail.
        /// This may only make sense if the authentication plugin used provides audit trail information. May be null
        /// </summary>
        /// <value>Dictionary<string,string>.</value>
        public Dictionary<string, string> AuditTrailInformation { get; set; } = new Dictionary<string, string>();
    }
}
