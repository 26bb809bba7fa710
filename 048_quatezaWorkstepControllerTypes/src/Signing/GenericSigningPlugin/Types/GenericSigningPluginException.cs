/*
 * An application exception that carries a plugin error code alongside its message; the code is
 * fixed at construction and is read-only afterwards.
 */
using System;

namespace quateza.WorkstepController.Types.Signing.GenericSigningPlugin.Types
{
    public class GenericSigningPluginException : ApplicationException
    {
        private readonly string errorCode;

        public GenericSigningPluginException(string errorCode, string message) : base(message)
        {
            this.errorCode = errorCode;
        }

        public string ErrorCode
        {
            get
            {
                return errorCode;
            }
        }
    }
}
