using quateza.Sdk.Utilities.Native;
using quateza.Sdk.Utilities.Native.Exceptions;

namespace quateza.Sdk.Biometric.Signature.Devices.WinTabDevice.Exceptions
{
    /// <summary>
    /// This class represents WinTab specific exceptions.
    /// It will return the WinTab specific HResults.
    /// @exception wintab::WintabException Represents all wintab error codes
    /// @threadsafety{Safe to use from multiple threads}
    /// @see wintab
    /// \addtogroup WintabDevice Wintab module
    /// @{
    /// </summary>
    public class WinTabException : SdkNativeException
    {
        /// <summary>
        /// Checks the last error.
        /// </summary>
        /// <param name="success">if set to <c>true</c> [success].</param>
        /// <exception cref="WinTabException">success</exception>
        public static void CheckLastError(bool success)
        {
            // throw last error if the call did not succeed
            ErrorHandling.CheckLastError<WinTabException>(success);
        }

        /// <summary>
        /// Checks the last error.
        /// </summary>
        /// <exception cref="WinTabException">last error code</exception>
        /// <exception cref="WinTabException">The last error was not zero</exception>
        public static void CheckLastError()
        {
            // throw last error, even if returned with S_OK!
            // this is required for wintab.dll functions that internally call GetLastError
            // e.g.: EnumDisplayDevices

            ErrorHandling.CheckLastError<WinTabException>();
        }
    }
    //@}
}
