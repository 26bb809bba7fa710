namespace quateza.Sdk.Utilities.Native
{
    using System;
    using System.Runtime.InteropServices;
    using Microsoft.Win32.SafeHandles;

    /// <summary>
    /// Wraps the kernel32 local memory calls.
    /// </summary>
    public static class Kernel32
    {
        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern SafeLocalAllocHandle LocalAlloc(uint uFlags, IntPtr sizetdwBytes);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern IntPtr LocalFree(IntPtr handle);

        /// <summary>
        /// Memory from LocalAlloc, freed with LocalFree when the handle is released.
        /// </summary>
        public sealed class SafeLocalAllocHandle : SafeHandleZeroOrMinusOneIsInvalid
        {
            private SafeLocalAllocHandle()
                : base(true)
            {
            }

            public static SafeLocalAllocHandle InvalidHandle
            {
                get { return new SafeLocalAllocHandle(); }
            }

            protected override bool ReleaseHandle()
            {
                return LocalFree(handle) == IntPtr.Zero;
            }
        }
    }
}
