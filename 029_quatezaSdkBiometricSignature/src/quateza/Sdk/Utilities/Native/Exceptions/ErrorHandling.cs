using System;
using System.Runtime.InteropServices;

namespace quateza.Sdk.Utilities.Native.Exceptions
{
    /// <summary>
    /// Turns the last error of a Windows API call into an exception of the caller's choice.
    /// </summary>
    internal static class ErrorHandling
    {
        /// <summary>
        /// Throws when <paramref name="success"/> is false, unless the last error is one of <paramref name="ignoredErrors"/>.
        /// </summary>
        public static void CheckLastError<T>(bool success, params Win32ErrorCodes[] ignoredErrors) where T : SdkNativeException, new()
        {
            if (!success)
            {
                CheckLastError<T>(ignoredErrors);
            }
        }

        /// <summary>
        /// Throws when the last error is not <see cref="Win32ErrorCodes.ERROR_SUCCESS"/> and not one of <paramref name="ignoredErrors"/>.
        /// </summary>
        public static void CheckLastError<T>(params Win32ErrorCodes[] ignoredErrors) where T : SdkNativeException, new()
        {
            int lastError = Marshal.GetLastWin32Error();
            if (lastError == (int)Win32ErrorCodes.ERROR_SUCCESS || Array.IndexOf(ignoredErrors, (Win32ErrorCodes)lastError) >= 0)
            {
                return;
            }

            T exception = new T();
            exception.SetErrorCode(lastError);
            throw exception;
        }
    }
}
