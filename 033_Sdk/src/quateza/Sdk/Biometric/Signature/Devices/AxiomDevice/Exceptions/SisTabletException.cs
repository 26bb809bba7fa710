/*
 * Turns a nonzero SIS result code into a thrown SisTabletException carrying the caller label and
 * the code, while zero returns normally.
 */
using System;

namespace quateza.Sdk.Biometric.Signature.Devices.AxiomDevice.Exceptions
{
    public partial class SisTabletException : ApplicationException
    {
        /// <summary>
        /// Code unifier
        /// </summary>
        /// <exception cref="SisTabletException"></exception>
        public static void CheckResult(string caller, int resultCode)
        {
            if (resultCode != 0)
            {
                throw new SisTabletException(caller, resultCode);
            }
        }
    }
}
