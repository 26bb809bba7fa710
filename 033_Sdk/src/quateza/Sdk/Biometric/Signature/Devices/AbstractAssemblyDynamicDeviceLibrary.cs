using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Security.Policy;
using quateza.Sdk.Biometric.Signature;
using quateza.Sdk.Biometric.Signature.Devices;

namespace quateza.Sdk.Biometric.Signature.Devices
{
    /// <summary>
    /// Extend this class if you want to have your device control support in a seperate directory (assembly). This lets the user keep the usual structure of native libraries (FUTRONIC\SignaturePlugin\eSign-16bit.dll).
    /// </summary>
    /// <typeparam name="TAssemblyProxy">Your abstract assembly reflection proxy class. This has to inherit from <see cref="AbstractAssemblyDynamicDeviceLibraryAssemblyReflectionProxy"/>. Additionally it has to also inherit from the abstract interface specified below.</typeparam>
    /// <typeparam name="TIAssemblyProxy">The interface of your abstract reflection proxy.</typeparam>
    public abstract class AbstractAssemblyDynamicDeviceLibrary<TAssemblyProxy, TIAssemblyProxy> :
        AbstractDynamicDeviceLibrary
        where TAssemblyProxy : AbstractAssemblyDynamicDeviceLibraryAssemblyReflectionProxy, TIAssemblyProxy
        where TIAssemblyProxy : IAbstractAssemblyDynamicDeviceLibraryAssemblyReflectionProxy
    {
        /// <summary>
        /// The driver assembly runs in this separate domain so it can be unloaded as a whole when
        /// the library is disposed.
        /// </summary>
        private AppDomain _appDomain;
        private TAssemblyProxy _dynamicDeviceLibraryProxy;
        private Exception _initializationError;

        /// <summary>
        /// Return the custom (device-specific) parameter which you need for the initialization.
        /// This will be passed to the constructor of <see cref="AbstractAssemblyDynamicDeviceLibraryAssemblyReflectionProxy"/>.
        /// </summary>
        protected abstract IList<object> GetCustomInitParameter();

        /// <summary>
        /// Call this in your derived class to execute the startup procedure.
        /// </summary>
        /// <param name="dllName">The filename of this assembly</param>
        protected AbstractAssemblyDynamicDeviceLibrary(string dllName)
        {
            try
            {
                // A custom location is used only when it is set and the directory exists;
                // otherwise the DynamicDevices folder next to this assembly is used.
                string customLocation = DynamicDeviceLibraryLoader.Instance.GetCustomLocation(GetDynamicDeviceLibraryType());
                bool useDefaultLocation;
                if (!string.IsNullOrEmpty(customLocation))
                {
                    useDefaultLocation = !Directory.Exists(customLocation);
                }
                else
                {
                    useDefaultLocation = true;
                }

                string defaultLocation = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location),
                    "DynamicDevices");
                string applicationBase;
                if (!useDefaultLocation)
                {
                    applicationBase = customLocation;
                }
                else
                {
                    applicationBase = defaultLocation;
                }

                // The domain name is derived from the file name, e.g. "eSign-16bit.dll" gives
                // "DynamicDeviceLibrary_eSign-16bit".
                string appDomainName = "DynamicDeviceLibrary_" + Path.GetFileNameWithoutExtension(dllName);
                // Shadow copying is off, so the driver files are loaded from their own directory
                // and keep their usual folder structure.
                AppDomainSetup appDomainSetup = new AppDomainSetup
                {
                    ApplicationBase = applicationBase,
                    ShadowCopyFiles = "False"
                };

                _appDomain = AppDomain.CreateDomain(appDomainName, new Evidence(AppDomain.CurrentDomain.Evidence), appDomainSetup);

                // The proxy constructor always gets the path under the chosen base first, then the
                // default-location path or null when the default is already in use; custom
                // parameters follow in order.
                List<object> initParams = new List<object>
                {
                    Path.Combine(applicationBase, dllName),
                    !useDefaultLocation ? Path.Combine(defaultLocation, dllName) : null
                };
                IList<object> customInitParameter = GetCustomInitParameter();
                if (customInitParameter != null)
                {
                    initParams.AddRange(customInitParameter);
                }

                // The proxy is created inside the new domain and reached across it, so its type
                // must come from an assembly that domain can load by path.
                _dynamicDeviceLibraryProxy = (TAssemblyProxy)_appDomain.CreateInstanceFrom(
                        typeof(TAssemblyProxy).Assembly.Location, typeof(TAssemblyProxy).FullName, true,
                        BindingFlags.Default, null,
                        initParams.ToArray(),
                        null, Array.Empty<object>())
                    .Unwrap();

                // Load state and version are read once here; if anything above throws, the version
                // stays unset.
                this.IsNativeLibraryLoaded = this.DynamicDeviceLibraryProxy.IsNativeLibraryLoaded;
                this.DllVersionInfo = this.DynamicDeviceLibraryProxy.GetVersion();
            }
            catch (Exception ex)
            {
                SdkLogging.Log(dllName + " - ERROR in constructor", ex);
                // The inner exception is kept because a failure raised while creating the proxy by
                // reflection comes wrapped.
                this._initializationError = ex.InnerException ?? ex;
                this.IsNativeLibraryLoaded = false;
            }
        }

        /// <summary>
        /// Access the dynamic device library proxy.
        /// </summary>
        protected TAssemblyProxy DynamicDeviceLibraryProxy => this._dynamicDeviceLibraryProxy;

        /// <summary>
        /// Access the error which occured during initialization.
        /// </summary>
        public Exception InitializationError => this._initializationError;

        /// <summary>
        /// The proxy is disposed before its domain is unloaded, and both references are cleared so
        /// a second call does nothing more than the base.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            AbstractAssemblyDynamicDeviceLibraryAssemblyReflectionProxy proxy = (AbstractAssemblyDynamicDeviceLibraryAssemblyReflectionProxy)this.DynamicDeviceLibraryProxy;
            proxy?.Dispose();
            this._dynamicDeviceLibraryProxy = default(TAssemblyProxy);
            this._initializationError = null;

            if (_appDomain != null)
            {
                // The unload runs through a delegate on another thread, but EndInvoke blocks, so
                // this call still waits for the unload to finish or rethrows its error.
                Action<AppDomain> unloadAction = AppDomain.Unload;
                IAsyncResult dispatcherAsyncOperation = unloadAction.BeginInvoke(this._appDomain, asyncResult => this._appDomain = null, null);
                unloadAction.EndInvoke(dispatcherAsyncOperation);
            }
        }
    }
}
