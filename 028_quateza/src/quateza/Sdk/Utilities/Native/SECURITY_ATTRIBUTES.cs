/*
 * nLength must be set to this struct's marshalled size before it is passed on.
 */
using System;

namespace quateza.Sdk.Utilities.Native
{
    public struct SECURITY_ATTRIBUTES
    {
        public int nLength;
        public IntPtr lpSecurityDescriptor;
        public bool bInheritHandle;
    }
}
