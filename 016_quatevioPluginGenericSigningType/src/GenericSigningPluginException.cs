namespace quatevio.Plugin.GenericSigning.Types.v1.Types
{
    using System;

    /// <summary>
    /// Exception which can contain an error code
    /// </summary>
    public class GenericSigningPluginException : ApplicationException
    {
        /// <summary>
        /// Error code which can be used to return an error code in a custom service
        /// </summary>
        public string ErrorCode { get; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="errorCode">Error Code</param>
        /// <param name="message">Message</param>
        public GenericSigningPluginException(string errorCode, string message)
            : base(message)
        {
            // The code travels separately from the message, so a caller can turn it into a
            // translated text without parsing the message.
            ErrorCode = errorCode;
        }
    }
}
