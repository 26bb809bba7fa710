/*
 * Application exception that carries a string error code next to its message; AbstractDataField
 * throws it with an empty code.
 */
using System;

namespace quatevio.Plugin.GenericSigning.Types.v3.Types
{
    public class GenericSigningPluginException : ApplicationException
    {
        public string ErrorCode { get; }

        public GenericSigningPluginException(string errorCode, string message) : base(message)
        {
            ErrorCode = errorCode;
        }
    }
}
