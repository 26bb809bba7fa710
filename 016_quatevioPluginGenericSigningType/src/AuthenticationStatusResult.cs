namespace quatevio.Plugin.GenericSigning.Types.v1.Types
{
    using System.Collections.Generic;

    /// <summary>
    /// Result of an Authentication
    /// </summary>
    public class AuthenticationStatusResult
    {
        /// <summary>
        /// Authentication Status
        /// </summary>
        public AuthenticationStatus AuthenticationStatus { get; set; }

        /// <summary>
        /// Additional Plugin Information
        /// </summary>
        public Dictionary<string, string> AdditionalPluginInformation { get; set; }

        /// <summary>
        /// Audit Trail Information
        /// </summary>
        public Dictionary<string, string> AuditTrailInformation { get; set; }
    }

    /// <summary>
    /// Status of an Authentication; returned in <see cref="AuthenticationStatusResult"/>
    /// </summary>
    public enum AuthenticationStatus
    {
        /// <summary>
        /// The UserSigning Authentication was successful
        /// </summary>
        Success = 1,

        /// <summary>
        /// The UserSigning Authentication was canceled
        /// </summary>
        Canceled = 2,

        /// <summary>
        /// The UserSigning Authentication is still in progress
        /// </summary>
        Inprogress = 3
    }
}
