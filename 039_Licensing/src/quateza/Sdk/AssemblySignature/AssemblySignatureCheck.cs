using System.Diagnostics;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace quateza.Sdk.AssemblySignature
{
    /// <summary>
    /// Tells whether the code that called an SDK method comes from an assembly signed with the
    /// corporate strong-name key.
    /// </summary>
    public static class AssemblySignatureCheck
    {
        private static readonly byte[] CorporatePublicKeyToken = new byte[] { 0x06, 0x00, 0xC8, 0xDD, 0x14, 0x73, 0x0B, 0xDD };

        /// <summary>
        /// Checks the assembly of the method that called the SDK method asking (two frames up), so
        /// the asking method must not be inlined.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool MethodCallerAssemblyHasCorporateStrongName()
        {
            MethodBase caller = new StackFrame(2, false).GetMethod();
            if (caller == null || caller.DeclaringType == null)
            {
                return false;
            }

            // An unsigned assembly gives an empty token and so false.
            byte[] publicKeyToken = caller.DeclaringType.Assembly.GetName().GetPublicKeyToken();
            if (publicKeyToken == null || publicKeyToken.Length != CorporatePublicKeyToken.Length)
            {
                return false;
            }

            for (int i = 0; i < CorporatePublicKeyToken.Length; i++)
            {
                if (publicKeyToken[i] != CorporatePublicKeyToken[i])
                {
                    return false;
                }
            }

            return true;
        }
    }
}
