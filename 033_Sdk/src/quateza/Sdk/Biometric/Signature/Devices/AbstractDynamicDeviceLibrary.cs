using System;
using quateza.Sdk.Biometric.Signature;

namespace quateza.Sdk.Biometric.Signature.Devices
{
    /// <summary>
    /// Class which will be extended by the main .NET interface assembly for specific signature capturing devices.
    /// </summary>
    public abstract class AbstractDynamicDeviceLibrary : IDisposable
    {
        /// <summary>
        /// Both values are set only by derived constructors; a failed load leaves the flag false
        /// and the version null or unchanged.
        /// </summary>
        private bool _isNativeLibraryLoaded;
        private Version _dllVersionInfo;

        /// <summary>
        /// Return one possible value from IDeviceLibrary.
        /// You need to implement this function in order to load the right library.
        /// This way every new library can be loaded trough a general SignatureCapturingDevice Class.
        /// </summary>
        public abstract DynamicDeviceLibraryType GetDynamicDeviceLibraryType();

        /// <summary>
        /// Is the native library (e.g. eSign32.dll) loaded successfully?
        /// </summary>
        public bool IsNativeLibraryLoaded
        {
            get => _isNativeLibraryLoaded;
            protected set => _isNativeLibraryLoaded = value;
        }

        /// <summary>
        /// Return the version of the underlying device library.
        /// </summary>
        public Version DllVersionInfo
        {
            get => _dllVersionInfo;
            protected set => _dllVersionInfo = value;
        }

        /// <summary>
        /// Dispose all resources.
        /// </summary>
        public void Dispose()
        {
            // The finalizer is suppressed because all cleanup has already happened in the
            // overload.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose all resources.
        ///
        /// IMPORTANT: This function has to execute signatureCapturingDevice.Dispose()!
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
        }
    }
}
