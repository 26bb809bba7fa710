/*
 * Declares the COM safety-option bits and the IObjectSafety interface, which COM matches by its
 * fixed GUID. The two options are separate bits, so both together are 3.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Windows.Forms;

namespace quateza.Sdk.Utilities
{
    [Flags]
    [Serializable]
    [ComVisible(true)]
    public enum ObjectSafetyOptions
    {
        INTERFACESAFE_FOR_UNTRUSTED_CALLER = 0x00000001,

        INTERFACESAFE_FOR_UNTRUSTED_DATA = 0x00000002,
    }

    /// <summary>
    /// This interface should be implemented for ActiveX controls
    /// </summary>
    [ComImport, Guid("CB5BDC81-93C1-11CF-8F20-00805F2CD064"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IObjectSafety
    {
        /// <summary>
        /// PreserveSig returns the native status code directly instead of turning a failure into an
        /// exception, so callers must check the return value.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        long GetInterfaceSafetyOptions(ref Guid iid, out int pdwSupportedOptions, out int pdwEnabledOptions);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        long SetInterfaceSafetyOptions(ref Guid iid, int dwOptionSetMask, int dwEnabledOptions);
    }
}
