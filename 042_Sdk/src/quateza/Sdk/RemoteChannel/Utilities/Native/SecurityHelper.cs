/*
 * Mirrors native Windows structures for platform invoke, each laid out sequentially so field order
 * matches the native definitions. The class forms are marshalled by reference, while the struct
 * forms are passed by value.
 */
using System;
using System.Runtime.InteropServices;

namespace quateza.Sdk.RemoteChannel.Utilities.Native
{
    /// <summary>
    ///     See- https://msdn.microsoft.com/en-us/library/windows/desktop/aa379563(v=vs.85).aspx
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct SECURITY_ATTRIBUTES
    {
        /// <summary>
        /// Set this to the marshalled size of the structure before passing it to native code.
        /// </summary>
        public int nLength;
        public IntPtr lpSecurityDescriptor;
        public bool bInheritHandle;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct SECURITY_DESCRIPTOR
    {
        /// <summary>
        /// These private fields only reserve storage that matches the native descriptor layout.
        /// </summary>
        private readonly byte _unused1;
        private readonly byte _unused2;
        private readonly ushort _unused3;
        private readonly IntPtr _unused4;
        private readonly IntPtr _unused5;
        private readonly IntPtr _unused6;
        private readonly IntPtr _unused7;
    }

    /// <summary>
    /// SECURITY_ATTRIBUTES passed by reference, where a null reference means none.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public class SecurityAttributes
    {
        public int nLength;
        public IntPtr lpSecurityDescriptor;
        public bool bInheritHandle;
    }

    [StructLayout(LayoutKind.Sequential)]
    public class Overlapped
    {
        /// <summary>
        /// The system fills in these status fields, while Offset and OffsetHigh together form a
        /// 64-bit position.
        /// </summary>
        public IntPtr Internal;
        public IntPtr InternalHigh;
        public int Offset;
        public int OffsetHigh;
        public IntPtr hEvent;
    }
}
