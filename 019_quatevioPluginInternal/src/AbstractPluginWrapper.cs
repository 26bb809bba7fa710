/*
 * Loads a plugin assembly by path or by name, creates an instance of a named type from it by
 * reflection, and forwards calls to that instance. Init drives setup in a fixed order: it loads
 * the assembly and creates the instance, maps each method declared by TPlugin and its extra
 * interfaces to a matching method on the instance, and hooks two plugin events to this wrapper's
 * public methods. It then wraps optional GetVersion and OverrideConfig methods in delegates and
 * calls a hook for subclasses. The Invoke and InvokeAsync methods look up methods by name in that
 * map and run them under telemetry, unwrapping TargetInvocationException so callers see the
 * plugin's own exception. Init must complete before the invoke methods or IsCorporateStrongNamed
 * are used.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Xml.Linq;
using quatevio.Sdk.Log4Net;

namespace quatevio.Plugin.Internal
{
    /// <summary>
    /// TPlugin only describes which methods the plugin must offer; the instance is held as object
    /// and reached by reflection, so it need not implement TPlugin itself.
    /// </summary>
    public abstract class AbstractPluginWrapper<TPlugin> : IPluginInternal
    {
        protected readonly Type PluginWrapperType;
        protected readonly string PluginWrapperName;
        protected readonly IQuatevioLog InternalLog;
        private readonly IQuatevioLog _pluginLog;

        /// <summary>
        /// Stays null until LoadPluginAssembly has checked the loaded assembly, and
        /// IsCorporateStrongNamed throws while it is null.
        /// </summary>
        protected bool? QuatevioStrongNamed;
        /// <summary>
        /// A non-null value marks a completed load, which makes Init return at once; it is reset to
        /// null on failure so a later Init call starts over.
        /// </summary>
        protected object Plugin;
        protected Type PluginType;

        /// <summary>
        /// Null before Init, which makes OverrideConfigSupported false; once Init reaches
        /// CollectOverrideConfigIfAvailable it is assigned either a no-op or a real invoker.
        /// </summary>
        private Action<XElement> _overrideConfig;
        /// <summary>
        /// Null before Init, so GetVersion returns null until CollectVersionFetcher assigns a
        /// delegate.
        /// </summary>
        private Func<string> _getVersion;

        private readonly string _assemblyName;
        public string AssemblyName => _assemblyName;

        private readonly string _typeName;
        public string TypeName => _typeName;

        private readonly object[] _constructorArguments;
        public object[] ConstructorArguments => _constructorArguments;

        public bool OverrideConfigSupported => _overrideConfig != null;

        /// <summary>
        /// Keyed by method name only, so overloads share one entry; each value is the plugin
        /// instance's own MethodInfo, not the interface's, so Invoke can call it on Plugin
        /// directly.
        /// </summary>
        private readonly IDictionary<string, MethodInfo> _methodsImplementingPluginInterface = new Dictionary<string, MethodInfo>();

        protected AbstractPluginWrapper(string assemblyName, string typeName) : this(assemblyName, typeName, null)
        {
        }

        /// <summary>
        /// constructorArguments may be null, as the two-argument constructor passes it; it is
        /// handed unchanged to CreateInstance when Init runs.
        /// </summary>
        protected AbstractPluginWrapper(string assemblyName, string typeName, object[] constructorArguments)
        {
            if (string.IsNullOrWhiteSpace(assemblyName)) { throw new ArgumentException("Parameter 'assemblyName' must not be empty"); }
            if (string.IsNullOrWhiteSpace(typeName)) { throw new ArgumentException("Parameter 'TypeName' must not be empty"); }

            PluginWrapperType = GetType();
            PluginWrapperName = PluginWrapperType.Name;

            // Plugin-originated messages go to a log named after the plugin type, wrapper
            // diagnostics to one named after the concrete wrapper class.
            _pluginLog = QuatevioLogCollector.Create(typeName);
            InternalLog = QuatevioLogCollector.Create(PluginWrapperName);

            _assemblyName = assemblyName;
            _typeName = typeName;
            _constructorArguments = constructorArguments;
        }

        public string GetVersion() => _getVersion?.Invoke();

        public virtual void LogTelemetryEvent(string identifier, string type, string value, bool isError)
        {
            // The type string is parsed case-insensitively; any string that does not parse falls
            // back to Information.
            var realType = TelemetryType.Information;

            if (Enum.TryParse<TelemetryType>(type, true, out TelemetryType targetType))
            {
                realType = targetType;
            }

            // The identifier is prefixed with the wrapper class name, e.g. wrapper "FooWrapper"
            // and identifier "Start" give "FooWrapper-Start".
            _pluginLog.LogTelemetry($"{PluginWrapperName}-{identifier}", realType, value, isError);
        }

        public virtual void LogPluginEvent(int logType, string message, System.Exception ex)
        {
            // Codes 0 to 4 select delayed debug, trace, error, warn and fatal; any other code is
            // reported as a warning on the internal log, together with the message.
            switch (logType)
            {
                case 0:
                    _pluginLog.DebugDelayed(PluginLogMessages.DefaultPluginLogMessage(message), ex);
                    break;
                case 1:
                    _pluginLog.Trace(PluginLogMessages.DefaultPluginLogMessage(message), ex);
                    break;
                case 2:
                    _pluginLog.Error(PluginLogMessages.DefaultPluginLogMessage(message), ex);
                    break;
                case 3:
                    _pluginLog.Warn(PluginLogMessages.DefaultPluginLogMessage(message), ex);
                    break;
                case 4:
                    _pluginLog.Fatal(PluginLogMessages.DefaultPluginLogMessage(message), ex);
                    break;
                default:
                    InternalLog.Warn(InternalLogMessages.UnknownLogType(logType, message), ex);
                    break;
            }
        }

        public void OverrideConfig(XElement element)
        {
            _overrideConfig?.Invoke(element);
        }

        /// <summary>
        /// Binds a public event of the plugin to a public instance method of this wrapper's runtime
        /// type. A missing event or method is only trace-logged; a handler whose signature does not
        /// fit the event's delegate type makes CreateDelegate throw, which is caught and logged as
        /// a warning. Needs Plugin and PluginType, so it works only after LoadPluginAssembly.
        /// </summary>
        protected void RegisterEvent(string pluginEventName, string methodName)
        {
            try
            {
                var eventInfo = PluginType.GetEvent(pluginEventName);

                if (eventInfo == null)
                {
                   InternalLog.Trace(InternalLogMessages.CouldNotAttachEvent(pluginEventName, methodName, TypeName, AssemblyName));
                    return;
                }

                var eventHandlerType = eventInfo.EventHandlerType;
                var wrapperMethod = PluginWrapperType.GetMethod(methodName,
                    BindingFlags.Public | BindingFlags.Instance);

                if (wrapperMethod == null)
                {
                    InternalLog.Trace(InternalLogMessages.CouldNotAttachEvent(pluginEventName, methodName, TypeName, AssemblyName));
                    return;
                }

                var attachMethod = eventInfo.GetAddMethod();

                attachMethod.Invoke(Plugin, new object[] { Delegate.CreateDelegate(eventHandlerType, this, wrapperMethod) });
            }
            catch (Exception e)
            {
                InternalLog.Warn(InternalLogMessages.CouldNotAttachEvent(pluginEventName, methodName, TypeName, AssemblyName), e);
            }
        }

        /// <summary>
        /// The plugin method must return exactly Task&lt;TResult&gt;, otherwise the cast throws
        /// InvalidCastException; an unknown name throws KeyNotFoundException. Both reach the
        /// general catch, are logged and rethrown. Telemetry uses the bare method name here.
        /// </summary>
        public async Task<TResult> InvokeAsync<TResult>(string methodName, object[] parameters)
        {
            return await InternalLog.RunWithTelemetry(methodName, async () =>
            {
                try
                {
                    // Only exceptions thrown before the plugin method returns its task arrive
                    // wrapped in TargetInvocationException; faults raised inside the task come
                    // straight from the await and are handled by the general catch.
                    return await ((Task<TResult>)_methodsImplementingPluginInterface[methodName].Invoke(Plugin, parameters)).ConfigureAwait(false);
                }
                catch (TargetInvocationException te)
                {
                    //  Transparently pass up the actual exceptions that weren't an issue on our side of the call.
                    if (te.InnerException != null)
                    {
                        InternalLog.Warn(InternalLogMessages.AsyncInvocationError(PluginWrapperName, methodName), te.InnerException);
                        throw te.InnerException;
                    }
                    InternalLog.Warn(InternalLogMessages.AsyncInvocationError(PluginWrapperName, methodName), te);
                    throw;
                }
                catch (Exception ex)
                {
                    InternalLog.Warn(InternalLogMessages.AsyncInvocationError(PluginWrapperName, methodName), ex);
                    throw;
                }
            }).ConfigureAwait(false);
        }

        public TResult Invoke<TResult>(string methodName, object[] parameters)
        {
            return InternalLog.RunWithTelemetry(methodName, () =>
            {
                try
                {
                    // The boxed result is cast to TResult, so a value-type result must match
                    // TResult exactly.
                    return (TResult)_methodsImplementingPluginInterface[methodName].Invoke(Plugin, parameters);
                }
                catch (TargetInvocationException te)
                {
                    //  Transparently pass up the actual exceptions that weren't an issue on our side of the call.
                    if (te.InnerException != null)
                    {
                        InternalLog.Warn(InternalLogMessages.InvocationError(PluginWrapperName, methodName), te.InnerException);
                        throw te.InnerException;
                    }
                    InternalLog.Warn(InternalLogMessages.InvocationError(PluginWrapperName, methodName), te);
                    throw;
                }
                catch (Exception ex)
                {
                    // Failures on the wrapper's side of the call are logged as errors here, while
                    // unwrapped plugin exceptions above are logged as warnings.
                    InternalLog.Error(InternalLogMessages.InvocationError(PluginWrapperName, methodName), ex);
                    throw;
                }
            });
        }

        public void Invoke(string methodName, object[] parameters)
        {
            // Unlike the generic overloads, telemetry here is recorded under the wrapper name
            // joined to the method name.
            InternalLog.RunWithTelemetry($"{PluginWrapperName}-{methodName}", () =>
            {
                try
                {
                    _methodsImplementingPluginInterface[methodName].Invoke(Plugin, parameters);
                }
                catch (TargetInvocationException te)
                {
                    //  Transparently pass up the actual exceptions that weren't an issue on our side of the call.
                    if (te.InnerException != null)
                    {
                        InternalLog.Warn(InternalLogMessages.InvocationError(PluginWrapperName, methodName), te.InnerException);
                        throw te.InnerException;
                    }
                    InternalLog.Warn(InternalLogMessages.InvocationError(PluginWrapperName, methodName), te);
                    throw;
                }
                catch (Exception ex)
                {
                    InternalLog.Error(InternalLogMessages.InvocationError(PluginWrapperName, methodName), ex);
                    throw;
                }
            });
        }

        /// <summary>
        /// Called last in Init, so overrides can rely on Plugin, PluginType, the method map and the
        /// version and config delegates being set.
        /// </summary>
        protected virtual void DoPluginSpecificSetup() { }

        public void Init()
        {
            // Repeated calls are no-ops once an instance exists.
            if (Plugin != null) return;
            try
            {
                LoadPluginAssembly();
                CollectMethodsImplementingPluginInterface();
            }
            catch (Exception e)
            {
                // Cleared so that a later Init call retries the load instead of returning early.
                Plugin = null;
                throw new ApplicationException("Creation of plugin instance failed.", e);
            }
            // These steps run outside the try block; event registration and the version lookup log
            // their own failures rather than abort Init.
            RegisterEvent("OverrideConfigFinished", "OverrideConfigFinished");
            RegisterEvent("LogPluginEvent", "LogPluginEvent");
            CollectVersionFetcher();
            CollectOverrideConfigIfAvailable();
            DoPluginSpecificSetup();
        }

        public bool IsCorporateStrongNamed()
        {
            // The flag is set only by LoadPluginAssembly, so this throws until Init has loaded the
            // assembly.
            if(!QuatevioStrongNamed.HasValue) throw new ApplicationException("Assembly signing state unknown because Plugin wasn't initialized yet.");
            return QuatevioStrongNamed.Value;
        }

        /// <summary>
        /// Tries Assembly.LoadFrom on a path resolved against the application base directory first.
        /// If that succeeds but the runtime hands back an assembly from a different location, it
        /// throws and does not fall back. Any other failure of the first attempt is trace-logged,
        /// and Assembly.Load is then tried with AssemblyName used as a display name.
        /// </summary>
        private Assembly LoadAssembly()
        {
            string expectedPath = null;
            Assembly result = null;

            bool assemblyLocationDetected = false;

            // first do the self path failsave loading method
            try
            {
                var path = FullAssemblyPath(AssemblyName);
                expectedPath = Path.GetFullPath(path);
                result = Assembly.LoadFrom(path);

                var loadedAssemblyFullPath = Path.GetFullPath(result.Location);

                // String.Equals compares ordinally, so paths differing only in letter case also
                // count as a mismatch.
                if (!loadedAssemblyFullPath.Equals(expectedPath))
                {
                    assemblyLocationDetected = true;
                    var logMessage = InternalLogMessages.DifferentAssemblyLocationDetected(loadedAssemblyFullPath, expectedPath);

                    InternalLog.Warn(logMessage);

                    throw new ApplicationException($"{logMessage}");
                }
            }
            catch (Exception e)
            {
                // Only the location-mismatch exception escapes; any other failure leaves result
                // null so the fallback below runs.
                if (assemblyLocationDetected)
                {
                    throw;
                }
                // expectedPath is still null here if resolving the path itself threw.
                InternalLog.Trace(InternalLogMessages.AssemblyLoadFailedOnFirstTry(expectedPath), e);
            }

            // ok, backup try by using Assembly.Load
            if (result == null)
            {
                try
                {
                    result = Assembly.Load(AssemblyName);
                }
                catch (Exception e)
                {
                    throw new ApplicationException("Couldn't load assembly " + AssemblyName + ". Expected path: " + expectedPath, e);
                }
            }

            // The logged path is the expected one, even when the assembly came from the
            // Assembly.Load fallback.
            InternalLog.Trace(InternalLogMessages.SuccessfullyLoadedAssembly(AssemblyName, expectedPath));

            return result;
        }

        /// <summary>
        /// Rooted names are used unchanged; relative ones are joined to the base directory, e.g.
        /// "Plugins/A.dll" becomes the base directory followed by Plugins and A.dll.
        /// </summary>
        private string FullAssemblyPath(string assemblyName)
        {
            string path = assemblyName;
            if (!Path.IsPathRooted(assemblyName))
            {
                path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, assemblyName);
            }

            InternalLog.DebugDelayed(InternalLogMessages.TryLoadingAssembly(path));

            return path;
        }

        private void LoadPluginAssembly()
        {
            try
            {
                var assembly = LoadAssembly();

                // The type name is matched case-insensitively, and the constructor is chosen by
                // ConstructorArguments. A type that cannot be found yields null rather than an
                // exception, which the check after the try turns into an ApplicationException.
                Plugin = assembly.CreateInstance(TypeName, true, BindingFlags.CreateInstance, null, ConstructorArguments, System.Globalization.CultureInfo.InvariantCulture, null);

                //  check for strong name
                QuatevioStrongNamed = AssemblySignatureCheck.AssemblyHasCorporateStrongName(assembly);
            }
            catch (Exception e)
            {
                throw new ApplicationException("Couldn't load assembly " + AssemblyName + " or create plugin type.", e);
            }

            if (Plugin == null) throw new ApplicationException("Couldn't create instance of type " + TypeName + ". Provided assembly might not implement the needed type or the needed plugin interface.");
            PluginType = Plugin.GetType();
        }

        /// <summary>
        /// Type.GetMethods on an interface omits the methods of interfaces it inherits, so those
        /// are added separately, skipping any interface named "IPlugin" or sharing TPlugin's name.
        /// For each method, the plugin must offer a public method with the same name and the same
        /// non-optional parameter types, and return exactly the same type. Any miss throws and
        /// aborts Init.
        /// </summary>
        private void CollectMethodsImplementingPluginInterface()
        {
            Type typeOfPlugin = typeof(TPlugin);
            List<MethodInfo> methodsOfPlugin = typeOfPlugin.GetMethods().ToList();

            //  Method are only internal or public, so we don't need to check the accessibility here
            methodsOfPlugin.AddRange(typeOfPlugin.GetInterfaces()
                .Where(yp => yp.Name != "IPlugin" && yp.Name != typeOfPlugin.Name)
                .ToList().Select(yp => yp.GetMethods()).SelectMany(x => x));

            foreach (var method in methodsOfPlugin)
            {
                try
                {
                    // Parameters marked [Optional] are left out of the lookup signature, e.g.
                    // M(string a, [Optional] int b) is looked up on the plugin as M(string).
                    var types = method
                        .GetParameters()
                        .Where(p => p.GetCustomAttributes(typeof(System.Runtime.InteropServices.OptionalAttribute), true).Length < 1)
                        .Select(itemInfo => itemInfo.ParameterType).ToArray();
                    var otherMethodInfo = Plugin.GetType().GetMethod(method.Name, types);

                    if (otherMethodInfo == null) throw new ApplicationException($"Methodsignature not supported: ({string.Join(", ", types.Select(yp => yp.FullName))})");
                    if (otherMethodInfo.ReturnType != method.ReturnType) throw new ApplicationException("Plugin method returning wrong return type.");

                    // The first method of a given name wins; later overloads must still resolve
                    // but are not stored.
                    if (!_methodsImplementingPluginInterface.ContainsKey(method.Name))
                    {
                        _methodsImplementingPluginInterface.Add(method.Name, otherMethodInfo);
                    }
                }
                catch (Exception e)
                {
                    throw new ApplicationException("Couldn't add method \"" + method.Name + "\" to wrapper methods. ", e);
                }
            }
        }

        private void CollectVersionFetcher()
        {
            try
            {
                // Only a public parameterless GetVersion whose return type is exactly string is
                // accepted.
                var method = PluginType.GetMethod("GetVersion", new Type[] { });

                if (method == null)
                {
                    InternalLog.Trace(InternalLogMessages.MethodNotFound("GetVersion", TypeName, AssemblyName));
                    // The ArgumentException only signals "not available" after the reason was
                    // already trace-logged, so the catch skips logging it a second time.
                    throw new ArgumentException();
                }
                if (method.ReturnType != typeof(string))
                {
                    InternalLog.Trace(InternalLogMessages.GetVersionWrongReturnType(method.ReturnType.ToString(), TypeName, AssemblyName));
                    throw new ArgumentException();
                }

                // The plugin is called afresh on every GetVersion call; nothing is cached.
                _getVersion = () => method.Invoke(Plugin, null) as string;
            }
            catch (Exception e)
            {
                if (!(e is ArgumentException))
                {
                    InternalLog.Trace(InternalLogMessages.ErrSetupGetVersion, e);
                }
                // A fallback delegate ensures that GetVersion never throws for a plugin lacking a
                // usable GetVersion.
                _getVersion = () => "";
            }

            // GetVersion calls into the plugin here, so an exception from the plugin's own
            // GetVersion is logged here instead of leaving Init.
            try
            {
                InternalLog.Trace(InternalLogMessages.UsingPluginInfo(GetVersion(), TypeName));
            }
            catch (Exception e)
            {
                InternalLog.Trace(InternalLogMessages.ErrSetupGetVersion, e);
            }
        }

        private void CollectOverrideConfigIfAvailable()
        {
            // Requires the exact parameter list (XElement); the return type is not checked.
            var initConfigMethod = PluginType.GetMethod("OverrideConfig", new[] { typeof(XElement) });

            if (initConfigMethod == null)
            {
                InternalLog.Trace(InternalLogMessages.MethodNotFound("OverrideConfig", TypeName, AssemblyName));

                // A no-op keeps OverrideConfig callable on plugins without the method.
                _overrideConfig = _ => { };
                return;
            }

            _overrideConfig = (configuration) =>
            {
                initConfigMethod.Invoke(Plugin, new object[] { configuration });
            };
        }
    }

    /// <summary>
    /// Compares an assembly's public key token with a fixed expected token byte by byte; a token of
    /// a different length, or any differing byte, gives false.
    /// </summary>
    public static class AssemblySignatureCheck
    {
        public static bool AssemblyHasCorporateStrongName(Assembly assembly)
        {
            if (assembly == null) throw new ArgumentNullException(nameof(assembly));

            // The expected token is 8 bytes long, the usual length of a strong-name public key
            // token.
            byte[] quatevioPublicKeyToken = { 06, 00, 200, 221, 20, 115, 11, 221, };
            byte[] actualPublicKeyToken = assembly.GetName().GetPublicKeyToken();

            if (quatevioPublicKeyToken.Length.Equals(actualPublicKeyToken.Length))
            {
                for (int i = 0; i < quatevioPublicKeyToken.Length; i++)
                {
                    if (!quatevioPublicKeyToken[i].Equals(actualPublicKeyToken[i]))
                    {
                        return false;
                    }
                }

                return true;
            }

            return false;
        }
    }
}
