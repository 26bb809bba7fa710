using System;
using System.Diagnostics.CodeAnalysis;
using quateza.Sdk.Utilities.Exceptions;

namespace quateza.Sdk.Biometric.Signature.Devices.AxiomDevice.Exceptions
{
    /// <summary>
    /// Exceptions for Axiom errors.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1058:TypesShouldNotExtendCertainBaseTypes", Justification = "Inherit from ApplicationException to be able to throw this exception and let it look as an expected exception from a plugin.")]
    public partial class SisTabletException : ApplicationException
    {
        /// <summary>
        /// Verifies the value of the given SisTablet result code and creates an <see cref="SisTabletException"/> in case
        /// of an error. Does nothing if the value indicates success.
        /// </summary>
        /// <param name="caller">The called function.</param>
        /// <param name="resultCode">The SisTablet result code associated with the exception.</param>
        /// <exception cref="SisTabletException"></exception>
        public static void CheckResult(string caller, int resultCode)
        {
            // Only 0 counts as success. Any other value, negative included, throws.
            if (resultCode == 0)
            {
                return;
            }
            
            // Carries the native function name and its code, so the failing step can be told apart
            // in one open sequence.
            throw new SisTabletException(caller, resultCode);
        }

    }
}
