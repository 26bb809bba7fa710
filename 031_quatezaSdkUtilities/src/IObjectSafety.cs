/*
 * Declares the COM object-safety interface, which has a fixed GUID and derives only from IUnknown,
 * plus a flag enum of the safety options it reports and sets.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace quateza.Sdk.Utilities
{
  /// <summary>
  /// Interface to mark a class as IE object safety ready.
  /// </summary>
  [ComImport]
  [Guid("CB5BDC81-93C1-11CF-8F20-00805F2CD064")]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  public interface IObjectSafety
  {
    /// <summary>
    /// PreserveSig returns the native status value to the caller instead of turning a failure into
    /// an exception.
    /// </summary>
    [MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
      
    long GetInterfaceSafetyOptions(ref Guid iid, out Int32 pdwSupportedOptions, out Int32 pdwEnabledOptions);

    [MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    long SetInterfaceSafetyOptions(ref Guid iid, Int32 dwOptionSetMask, Int32 dwEnabledOptions);
  }


 [ComVisible(true), Flags(), Serializable()]
  public enum ObjectSafetyOptions
  {
    /// <summary>
    /// These are bit flags, so 3 sets both options.
    /// </summary>
    INTERFACESAFE_FOR_UNTRUSTED_CALLER = 1,
    INTERFACESAFE_FOR_UNTRUSTED_DATA = 2
  }
}
