using System;
using System.ComponentModel;

namespace quateza.Sdk.Utilities.Native.Exceptions
{
    /// <summary>
    /// Raised when a Windows API function reports an error; carries the thread's last error code.
    /// </summary>
    public class SdkNativeException : ApplicationException
    {
        private int errorCode;

        public int ErrorCode
        {
            get { return errorCode; }
        }

        public override string Message
        {
            get { return new Win32Exception(errorCode).Message + " (" + errorCode + ")"; }
        }

        internal void SetErrorCode(int lastError)
        {
            errorCode = lastError;
        }
    }
}
