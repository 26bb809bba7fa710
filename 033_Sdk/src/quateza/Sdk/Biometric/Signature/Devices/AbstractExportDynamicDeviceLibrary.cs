using System;
using System.Diagnostics;
using quateza.Sdk.Biometric.Signature;
using quateza.Sdk.Utilities.Native;

namespace quateza.Sdk.Biometric.Signature.Devices
{
    /// <summary>
    /// Extend this class if you need to execute exported external functions in a native dll to communicate with the device.
    /// (e.g. for BioscripSign or UOL)
    /// </summary>
    public abstract class AbstractExportDynamicDeviceLibrary : AbstractDynamicDeviceLibrary
    {
        /// <summary>
        /// Call this in your derived class to execute the startup procedure.
        /// <param name="dllName">The filename of the assembly (e.g. bioscripsign.dll)</param>
        /// </summary>
        protected AbstractExportDynamicDeviceLibrary(string dllName)
        {
            try
            {
                FileVersionInfo exportedDllInfo;
                string customLocation = DynamicDeviceLibraryLoader.Instance.GetCustomLocation(GetDynamicDeviceLibraryType());
                // Loads the native DLL, searching the custom location if one is configured; a
                // throw here leaves the library marked as not loaded.
                NativeDllManager.LoadExternalDll(dllName, out exportedDllInfo, customLocation);
                this.IsNativeLibraryLoaded = true;

                Version version = string.IsNullOrEmpty(exportedDllInfo.FileVersion)
                    ? new Version(0, 0, 0, 0)
                    : new Version(exportedDllInfo.FileMajorPart, exportedDllInfo.FileMinorPart, exportedDllInfo.FileBuildPart, exportedDllInfo.FilePrivatePart);
                this.DllVersionInfo = version;
            }
            catch (Exception ex)
            {
                SdkLogging.Log(dllName + " - ERROR in constructor", ex);
                // The error is only logged, not stored, so callers can learn of a failure only
                // through IsNativeLibraryLoaded.
                this.IsNativeLibraryLoaded = false;
            }
        }
    }
}
