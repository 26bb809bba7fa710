using quateza.Sdk.Utilities.Native;
using quateza.Sdk.Utilities.Native.Exceptions;

namespace quateza.Sdk.Biometric.Signature.Devices.WinTabDevice.Exceptions
{
    /// <summary>
    /// Thin wrapper so that WinTab failures raised through the shared error handling surface as
    /// this exception type.
    /// </summary>
    public class WinTabException : SdkNativeException
    {
        /// <summary>
        /// Winap: The function returns (-1) if <paramref name="success"/> is false.
        /// In this case the last error is retrieved and used to create a <see cref="WinTabException"/>.
        /// </summary>
        /// <param name="success">Return value of Windows API function which uses special return values to show errors.</param>
        public static void CheckLastError(bool success)
        {
            ErrorHandling.CheckLastError<WinTabException>(success);
        }

        /// <summary>
        /// Winap: Gets the calling thread's last-error code value.
        /// If the last-error code is different from <see cref="Win32ErrorCodes.ERROR_SUCCESS"/> then
        /// an exception is thrown.
        /// </summary>       
        public static void CheckLastError()
        {
            // An empty list means no error code is tolerated, so any last error other than success
            // throws.
            ErrorHandling.CheckLastError<WinTabException>(new Win32ErrorCodes[] { });
        }
    }
}
