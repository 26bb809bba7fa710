/*
 * Loads device libraries of two kinds and reports whether each loaded and which version it
 * carries. For a managed library, the generic library class creates a dedicated application domain
 * and constructs its proxy type inside it. The proxy then loads the assembly and reaches its
 * types, properties and methods only by reflection, matched by name. A native library is loaded
 * through the native DLL manager, which also supplies its file version. Both kinds look first at
 * the custom location registered for their library type, and constructor failures are logged and
 * leave IsNativeLibraryLoaded false instead of throwing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Security.Policy;
using quateza.Sdk.Biometric.Signature.Devices.AndroidUsbDevice;
using quateza.Sdk.Utilities;
using quateza.Sdk.Utilities.Native;
using Assembly = System.Reflection.Assembly;

namespace quateza.Sdk.Biometric.Signature.Devices
{
    /// <summary>
    /// Marker interface with no members, used only as the second type constraint of the generic
    /// library class.
    /// </summary>
    public interface IAbstractAssemblyDynamicDeviceLibraryAssemblyReflectionProxy
    {

    }
    /// <summary>
    /// Deriving from MarshalByRefObject means the creating domain receives a remoting proxy, so
    /// every call below runs inside the library's own domain and its arguments and results cross
    /// that boundary.
    /// </summary>
    public abstract class AbstractAssemblyDynamicDeviceLibraryAssemblyReflectionProxy : MarshalByRefObject, IDisposable, IAbstractAssemblyDynamicDeviceLibraryAssemblyReflectionProxy
    {
        /// <summary>
        /// Stays null until a load succeeds and is cleared again by Dispose; every reflection
        /// helper checks it through IsNativeLibraryLoaded.
        /// </summary>
        private Assembly _assembly;

        /// <summary>
        /// The two paths arrive as the first two constructor arguments built by the generic library
        /// class, so derived proxies must declare them first, followed by any custom parameters.
        /// </summary>
        protected AbstractAssemblyDynamicDeviceLibraryAssemblyReflectionProxy(string assemblyPath, string assemblyFallbackPath)
        {
            TryLoadLibraryFromAssemblyPath(assemblyPath);

            if (!IsNativeLibraryLoaded)
            {
                // The fallback is null when the primary path already points into the fallback
                // directory, so it is tried only when a custom location was used and failed.
                if(!string.IsNullOrEmpty(assemblyFallbackPath))
                    TryLoadLibraryFromAssemblyPath(assemblyFallbackPath);
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            _assembly = null;
        }
        /// <summary>
        /// If the byte-based load fails, the assembly name is read from the file and loaded by
        /// name, which resolves through this domain's probing rules. If that also fails, _assembly
        /// keeps its previous value.
        /// </summary>
        private void TryLoadLibraryFromAssemblyPath(string assemblyPath)
        {
            try
            {
                _assembly = AppDomain.CurrentDomain.Load(System.IO.File.ReadAllBytes(assemblyPath));
            }
            catch (Exception e)
            {
                var initError = $"{System.IO.Path.GetFileName(assemblyPath)} failed to load with fallback {(SystemInfo.Is64Bit() ? "32" : "64")} bit: {assemblyPath}";
                SdkLogging.Log(initError, e);
                try
                {
                    _assembly = AppDomain.CurrentDomain.Load(AssemblyName.GetAssemblyName(assemblyPath));
                }
                catch (Exception e2)
                {
                    SdkLogging.Log($"{System.IO.Path.GetFileName(assemblyPath)} failed to load with fallback {(SystemInfo.Is64Bit() ? "32" : "64")} bit: {assemblyPath}", e2);
                }
            }
        }

        public bool IsNativeLibraryLoaded => _assembly != null;

        public Version GetVersion()
        {
            return _assembly?.GetName().Version;
        }

        public Type GetType(string typeName)
        {
            return _assembly?.GetType(typeName);
        }

        /// <summary>
        /// GetProperty finds only public properties, and the result is null when nothing is loaded
        /// or no property of that name exists.
        /// </summary>
        public object GetPropertyValue(object o, string propertyName)
        {
            PropertyInfo propertyInfo = null;
            if (IsNativeLibraryLoaded)
            {
                propertyInfo = o.GetType().GetProperty(propertyName);
            }
            return propertyInfo?.GetValue(o);
        }

        /// <summary>
        /// Does nothing when nothing is loaded or no public property of that name exists.
        /// </summary>
        public void SetPropertyValue(object o, string propertyName, object value)
        {
            PropertyInfo propertyInfo = null;
            if (IsNativeLibraryLoaded)
            {
                propertyInfo = o.GetType().GetProperty(propertyName);
            }
            propertyInfo?.SetValue(o, value);
        }

        /// <summary>
        /// The result is discarded, but ref and out outputs are still written back into the
        /// arguments array by reflection.
        /// </summary>
        public void InvokeMethod(object o, string methodName, params object[] arguments)
        {
            InvokeMethodInternal(o, methodName, arguments);
        }

        /// <summary>
        /// For example, with T as int? and a method returning 5L, the target type becomes int and
        /// ChangeType yields 5. A null result gives default(T), and only an InvalidCastException is
        /// turned into default(T), so other conversion errors propagate.
        /// </summary>
        public T InvokeMethod<T>(object o, string methodName, params object[] arguments)
        {
            try
            {
                var returnValue = InvokeMethodInternal(o, methodName, arguments);
                Type returnType = typeof(T);
                if (returnType.IsGenericType && typeof(Nullable<>) == returnType.GetGenericTypeDefinition())
                {
                    returnType = Nullable.GetUnderlyingType(returnType);
                }
                if (returnType.IsEnum)
                {
                    return (T)Enum.ToObject(returnType, Convert.ToInt32(returnValue));
                }
                return returnValue != null ? (T)Convert.ChangeType(returnValue, returnType) : default(T);
            }
            catch (InvalidCastException e)
            {
                return default(T);
            }
        }

        /// <summary>
        /// Returns null when nothing is loaded or no overload matches, because a null MethodInfo
        /// skips the call.
        /// </summary>
        private object InvokeMethodInternal(object o, string methodName, object[] arguments)
        {
            if (IsNativeLibraryLoaded)
            {
                MethodInfo methodInfo = null;
                if (arguments != null && arguments.Length > 0)
                {
                    //P/Invoke / External Method calls might need to be changed using the out keyword.
                    //  -> Try using out methods first if available and fall back
                    //     to default if no out method exists
                    for (int m = 0; m < Math.Pow(2, arguments.Length); m++)
                    {
                        // Each mask m marks which arguments are passed by reference. With two
                        // arguments, m=0 tries both by value, m=1 makes the second by-ref, m=2 the
                        // first, and m=3 both.
                        var bitArray = new BitArray(new[] { m });
                        methodInfo = o.GetType().GetMethod(methodName, arguments.Select((argument, index) =>
                        {
                            Type returnType = default(Type);

                            // The highest used bit maps to the first argument, so the bit index
                            // counts down as the argument index rises.
                            var isByRefType = bitArray[arguments.Length - 1 - index];
                            var type = argument.GetType();
                            if (isByRefType) { return type.MakeByRefType(); }
                            else if (!isByRefType) { returnType = type; }

                            return returnType;
                        }).ToArray());
                        // The first signature found wins, so an all-by-value overload is preferred
                        // over any by-ref variant.
                        if (methodInfo != null)
                            break;
                    }
                }
                else
                    methodInfo = o.GetType().GetMethod(methodName);

                try
                {
                    // Reflection writes ref and out results back into the arguments array, which
                    // is how callers read them.
                    var returnValue = methodInfo?.Invoke(o, arguments);
                    return returnValue;
                }
                catch (Exception e)
                {
                    // The wrapper is a plain Exception whose message embeds the original exception
                    // text, so callers cannot catch by the original type.
                    throw new Exception($"Exception occured in the native library with the method '{methodName}': {e}");
                }
            }
            return null;
        }


    }

    public abstract class AbstractDynamicDeviceLibrary : IDisposable
    {
        private bool _isNativeLibraryLoaded = false;
        public bool IsNativeLibraryLoaded { get => _isNativeLibraryLoaded; protected set => _isNativeLibraryLoaded = value; }

        private Version _dllVersionInfo;
        public Version DllVersionInfo { get => _dllVersionInfo; protected set => _dllVersionInfo = value; }

        /// <summary>
        /// Derived constructors call this before their own bodies run, so overrides must not depend
        /// on fields those constructors set.
        /// </summary>
        public abstract DynamicDeviceLibraryType GetDynamicDeviceLibraryType();

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing) { }
    }

    /// <summary>
    /// Every derived class gets its own application domain, created in the constructor and unloaded
    /// in Dispose.
    /// </summary>
    public abstract class AbstractAssemblyDynamicDeviceLibrary<TAssemblyProxy, TIAssemblyProxy> : AbstractDynamicDeviceLibrary
        where TAssemblyProxy : AbstractAssemblyDynamicDeviceLibraryAssemblyReflectionProxy, TIAssemblyProxy
        where TIAssemblyProxy : IAbstractAssemblyDynamicDeviceLibraryAssemblyReflectionProxy
    {
        private AppDomain _domain;

        private TAssemblyProxy _proxy;
        protected TAssemblyProxy DynamicDeviceLibraryProxy => _proxy;
        private void SetProxy(TAssemblyProxy proxy)
        {
            _proxy = proxy;
        }

        private Exception _initializationError = null;
        public Exception InitializationError => _initializationError;
        private void SetInitializationError(Exception e)
        {
            _initializationError = e;
        }

        /// <summary>
        /// Also called during construction. The values are appended after the two paths as extra
        /// proxy constructor arguments, and null adds nothing.
        /// </summary>
        protected abstract IList<object> GetCustomInitParameter();

        protected AbstractAssemblyDynamicDeviceLibrary(string dllName)
        {
            try
            {
                var dllPath = DynamicDeviceLibraryLoader.Instance.GetCustomLocation(GetDynamicDeviceLibraryType());

                // A missing directory counts as unset, so the fallback directory is used instead.
                bool isNotSet = string.IsNullOrEmpty(dllPath) || !System.IO.Directory.Exists(dllPath);
                // The fallback is a subdirectory next to the executing assembly, chosen by the
                // process bitness.
                string fallbackDllPath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), $"x{(SystemInfo.Is64Bit() ? "86" : "64")}");

                var securityInfo = new Evidence(AppDomain.CurrentDomain.Evidence);

                var name = $"{nameof(quateza)}.{nameof(Sdk)}.{nameof(Biometric)}.{nameof(Signature)}.{nameof(Devices)}." + System.IO.Path.GetFileNameWithoutExtension(dllName);
                AppDomainSetup setup = new AppDomainSetup()
                {
                    ApplicationBase = isNotSet ? fallbackDllPath : dllPath,                     //The Root-Directory
                    ShadowCopyFiles = "true",             //If to shadow copy Assemblies
                };
                // The new domain inherits the current domain's evidence, and its ApplicationBase
                // sets where by-name loads inside it are probed.
                var domain = AppDomain.CreateDomain(name, securityInfo, setup);
                _domain = domain;

                List<object> initParams = new List<object>();
                initParams.Add(System.IO.Path.Combine(isNotSet ? fallbackDllPath : dllPath, dllName));
                // When no custom location applies, the primary path already lies in the fallback
                // directory, so no second path is passed.
                initParams.Add(!isNotSet ? System.IO.Path.Combine(fallbackDllPath, dllName) : null);
                var customInitParameter = GetCustomInitParameter();
                if (customInitParameter != null)
                    initParams.AddRange(customInitParameter);

                // The proxy's constructor is chosen by matching these initParams, and Unwrap
                // returns a remoting proxy to the object living in the new domain.
                var dynamicDeviceLibrary = (TAssemblyProxy)domain.CreateInstanceFrom(typeof(TAssemblyProxy).Assembly.Location, typeof(TAssemblyProxy).FullName, true, BindingFlags.Default, null, initParams.ToArray(), null, Array.Empty<object>()).Unwrap();

                SetProxy(dynamicDeviceLibrary);

                // Copied once, so later changes inside the proxy are not reflected here.
                this.IsNativeLibraryLoaded = DynamicDeviceLibraryProxy.IsNativeLibraryLoaded;
                this.DllVersionInfo = DynamicDeviceLibraryProxy.GetVersion();

            }
            catch (Exception e)
            {
                SdkLogging.Log(dllName + " failed to load", e);
                // Exceptions from the proxy constructor arrive wrapped by CreateInstanceFrom, so
                // the inner exception is kept when present. A domain created before the failure is
                // still unloaded by Dispose.
                SetInitializationError(e.InnerException == null ? e : e.InnerException);
                IsNativeLibraryLoaded = false;
            }
        }

        /// <summary>
        /// Disposes the proxy before unloading its domain, because afterwards remote calls on the
        /// proxy can no longer reach it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            DynamicDeviceLibraryProxy?.Dispose();
            SetProxy(default(TAssemblyProxy));
            SetInitializationError(null);

            if (_domain != null)
            {
                Action<AppDomain> unloadDomain = AppDomain.Unload;
                // EndInvoke blocks until the unload finishes, so Dispose waits for it. The
                // completion callback clears _domain.
                IAsyncResult asyncResult = unloadDomain.BeginInvoke(_domain, s =>
                {
                    _domain = null;
                }, null);
                unloadDomain.EndInvoke(asyncResult);
            }
        }
    }

    public abstract class AbstractExportDynamicDeviceLibrary : AbstractDynamicDeviceLibrary
    {
        protected AbstractExportDynamicDeviceLibrary(string dllName)
        {
            System.Diagnostics.FileVersionInfo fileVersionInfo = default;
            try
            {
                // The registered custom location is passed through even when it is empty, and the
                // manager decides where to look.
                NativeDllManager.LoadExternalDll(dllName, out fileVersionInfo, DynamicDeviceLibraryLoader.Instance.GetCustomLocation(GetDynamicDeviceLibraryType()));
                IsNativeLibraryLoaded = true;
                // A file without version information reports 0.0.0.0. Otherwise the version is
                // built from the numeric file version parts, so the text form is not parsed.
                DllVersionInfo = string.IsNullOrEmpty(fileVersionInfo.FileVersion) ? new Version(0, 0, 0, 0) : new Version(fileVersionInfo.FileMajorPart, fileVersionInfo.FileMinorPart, fileVersionInfo.FileBuildPart, fileVersionInfo.FilePrivatePart);
            }
            catch (Exception e)
            {
                SdkLogging.Log(dllName + " failed to load", e);
                IsNativeLibraryLoaded = false;
            }
        }

    }
}
