/*
 * Loads a plugin class from an assembly file or name through reflection and puts a wrapper
 * implementing IPluginInternal in front of it, so callers reach plugin methods by name. Init must
 * run first: it creates the instance, maps each method of the TPlugin interface and its inherited
 * interfaces to the plugin's method with the same name and parameters, then hooks the plugin's
 * LogEvent and LogTelemetryEvent events to the wrapper's logging methods and sets up optional
 * GetVersion and OverrideConfig delegates. Invoke and InvokeAsync look the target up in that map
 * and run it under telemetry, unwrapping reflection exceptions. AssemblySignatureCheck compares
 * the loaded assembly's public key token with a fixed token, and the result is kept in
 * QuatevioStrongNamed.
 */
using System.Linq;

namespace quatevio.Plugin.Internal
{
	/// <summary>
	/// TPlugin is only read through typeof, so the plugin class need not implement it; it only has
	/// to expose methods matching its names, parameter types and return types.
	/// </summary>
	public abstract class AbstractPluginWrapper<TPlugin> : IPluginInternal where TPlugin : IPluginInternal
	{
		protected readonly System.Type PluginWrapperType;

		protected readonly string PluginWrapperName;
		protected readonly quatevio.Sdk.Log4Net.IQuatevioLog InternalLog;

		private readonly quatevio.Sdk.Log4Net.IQuatevioLog _pluginLog;

		/// <summary>
		/// Stays null until _createPlugin has loaded and constructed the plugin;
		/// IsCorporateStrongNamed throws while it is null.
		/// </summary>
		protected bool? QuatevioStrongNamed = default;
		/// <summary>
		/// A non-null value means creation has succeeded, which makes later Init calls return at
		/// once.
		/// </summary>
		private object _innerPlugin = default;
		private System.Type _innerPluginType = default;
		private System.Action<System.Xml.Linq.XElement> _overrideConfigDelegate = default;
		private System.Func<string> _getVersionDelegate = default;

		/// <summary>
		/// Keyed by method name alone, so a name maps to a single MethodInfo no matter how many
		/// overloads the interface declares.
		/// </summary>
		private readonly System.Collections.Generic.IDictionary<string, System.Reflection.MethodInfo>
			_innerPluginMethods =
				new System.Collections.Generic.Dictionary<string, System.Reflection.MethodInfo>();

		private readonly string _pluginAssemblyName;
		private readonly string _pluginTypeName;
		private readonly object[] _constructorArguments;

		protected AbstractPluginWrapper(string assemblyName, string typeName)
			: this(assemblyName, typeName, null)
		{
		}

		/// <summary>
		/// Both names must be non-blank; constructorArguments may be null and is passed unchanged
		/// to CreateInstance.
		/// </summary>
		protected AbstractPluginWrapper(string assemblyName,
			string typeName, object[] constructorArguments)
		{
			if (string.IsNullOrWhiteSpace(assemblyName))
			{
				throw new System.ArgumentException("Invalid plugin assembly name.");
			}

			if (string.IsNullOrWhiteSpace(typeName))
			{
				throw new System.ArgumentException("Invalid Plugin type name.");
			}

			// GetType returns the concrete derived wrapper, so log names and the reflection lookup
			// of LogPluginEvent and LogTelemetryEvent use that class.
			PluginWrapperType = GetType();
			PluginWrapperName = PluginWrapperType.Name;
			// Messages raised by the plugin go to a log named after the plugin type, while the
			// wrapper's own diagnostics go to InternalLog.
			_pluginLog = quatevio.Sdk.Log4Net.QuatevioLogCollector.Create(typeName);
			InternalLog = quatevio.Sdk.Log4Net.QuatevioLogCollector.Create(PluginWrapperName);
			_pluginAssemblyName = assemblyName;
			_pluginTypeName = typeName;
			_constructorArguments = constructorArguments;
		}

		public string AssemblyName
		{
			get
			{
				return _pluginAssemblyName;
			}
		}

		public string TypeName
		{
			get
			{
				return _pluginTypeName;
			}
		}

		public object[] ConstructorArguments
		{
			get
			{
				return _constructorArguments;
			}
		}

		/// <summary>
		/// False before Init; once _setupOverrideConfig has run it is true, because a no-op
		/// delegate is assigned when the plugin has no matching method.
		/// </summary>
		public bool OverrideConfigSupported
		{
			get
			{
				return _overrideConfigDelegate != null;
			}
		}

		/// <summary>
		/// Returns null before Init; afterwards the plugin's own string, or the fallback text if
		/// GetVersion could not be set up.
		/// </summary>
		public string GetVersion()
		{
			return _getVersionDelegate?.Invoke();
		}

		/// <summary>
		/// Bound to the plugin's LogTelemetryEvent event; type is parsed case-insensitively and an
		/// unrecognised value leaves telemetryType at the enum's default.
		/// </summary>
		public virtual void LogTelemetryEvent(string identifier, string type, string value, bool isError)
		{
			quatevio.Sdk.Log4Net.TelemetryType telemetryType = default;

			if (System.Enum.TryParse(type, true, out quatevio.Sdk.Log4Net.TelemetryType parsedType))
			{
				telemetryType = parsedType;
			}

			_pluginLog.LogTelemetry($"{PluginWrapperName}.LogTelemetry format [{identifier}", telemetryType, value, isError);
		}

		/// <summary>
		/// Bound to the plugin's LogEvent event; codes 0 to 4 map to debug, trace, error, warn and
		/// fatal, and any other code is reported on the internal log instead.
		/// </summary>
		public virtual void LogPluginEvent(int logType, string message, System.Exception ex)
		{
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

		public void OverrideConfig(System.Xml.Linq.XElement element)
		{
			_overrideConfigDelegate?.Invoke(element);
		}

		/// <summary>
		/// The mapped method must return Task&lt;TResult&gt;, or the cast throws. An unknown
		/// methodName, including any call before Init, throws KeyNotFoundException from the map,
		/// which the general catch logs and rethrows.
		/// </summary>
		public async System.Threading.Tasks.Task<TResult> InvokeAsync<TResult>(string methodName, params object[] parameters)
		{
			return await InternalLog.RunWithTelemetry(methodName, async () =>
			{
				try
				{
					return await ((System.Threading.Tasks.Task<TResult>)
							_innerPluginMethods[methodName].Invoke(_innerPlugin, parameters))
						.ConfigureAwait(false);
				}
				catch (System.Reflection.TargetInvocationException tie)
				{
					// Reflection wraps what the plugin throws in TargetInvocationException;
					// rethrowing the inner exception hands callers the plugin's own exception
					// type.
					if (tie.InnerException != null)
					{
						InternalLog.Warn(
							InternalLogMessages.AsyncInvocationError(PluginWrapperName, methodName), tie.InnerException);
						throw tie.InnerException;
					}

					InternalLog.Warn(
						InternalLogMessages.AsyncInvocationError(PluginWrapperName, methodName), tie.InnerException);
					throw;
				}
				catch (System.Exception e)
				{
					InternalLog.Warn(
						InternalLogMessages.AsyncInvocationError(PluginWrapperName, methodName), e.InnerException);
					throw;
				}
			}).ConfigureAwait(false);
		}

		/// <summary>
		/// The returned object is cast to TResult, so a wrong type argument throws
		/// InvalidCastException, which is logged as an error and rethrown.
		/// </summary>
		public TResult Invoke<TResult>(string methodName, params object[] parameters)
		{
			return InternalLog.RunWithTelemetry(methodName, () =>
			{
				try
				{
					return (TResult)_innerPluginMethods[methodName].Invoke(_innerPlugin, parameters);
				}
				catch (System.Reflection.TargetInvocationException tie)
				{
					if (tie.InnerException != null)
					{
						InternalLog.Warn(InternalLogMessages.InvocationError(PluginWrapperName, methodName), tie.InnerException);
						throw tie.InnerException;
					}

					InternalLog.Warn(InternalLogMessages.InvocationError(PluginWrapperName, methodName), tie);
					throw;
				}
				catch (System.Exception e)
				{
					InternalLog.Error(InternalLogMessages.InvocationError(PluginWrapperName, methodName), e);
					throw;
				}
			});
		}

		/// <summary>
		/// Unlike the generic overloads, the telemetry name here is prefixed with the wrapper's
		/// class name.
		/// </summary>
		public void Invoke(string methodName, params object[] parameters)
		{
			InternalLog.RunWithTelemetry($"{PluginWrapperName}.{methodName}", () =>
			{
				try
				{
					_innerPluginMethods[methodName].Invoke(_innerPlugin, parameters);
				}
				catch (System.Reflection.TargetInvocationException tie)
				{
					if (tie.InnerException != null)
					{
						InternalLog.Warn(InternalLogMessages.InvocationError(PluginWrapperName, methodName), tie.InnerException);
						throw tie.InnerException;
					}

					InternalLog.Warn(InternalLogMessages.InvocationError(PluginWrapperName, methodName), tie);
					throw;
				}
				catch (System.Exception e)
				{
					InternalLog.Error(InternalLogMessages.InvocationError(PluginWrapperName, methodName), e);
					throw;
				}
			});
		}

		/// <summary>
		/// Methods can only be mapped once the instance exists. A failure in either step clears
		/// _innerPlugin so a later Init starts again, while entries already added to the map stay.
		/// The event, version and config steps that follow log their own failures rather than
		/// failing Init.
		/// </summary>
		public void Init()
		{
			if (_innerPlugin != null)
			{
				return;
			}

			try
			{
				_createPlugin();
				_attachPluginMethods();
			}
			catch (System.Exception ex)
			{
				_innerPlugin = null;
				throw new System.ApplicationException("could not init plugin", ex);
			}

			_attachPluginEvents();
			_attachTelemetryEvents();

			_setupGetVersion();
			_setupOverrideConfig();
		}

		/// <summary>
		/// Only meaningful after Init has created the plugin.
		/// </summary>
		public bool IsCorporateStrongNamed()
		{
			if (!QuatevioStrongNamed.HasValue)
			{
				throw new System.ApplicationException("Check Exception in Plugin.InternalLog");
			}

			return QuatevioStrongNamed.Value;
		}

		/// <summary>
		/// First tries LoadFrom on the resolved path. If the runtime hands back an assembly from
		/// another location, that is fatal; any other failure falls back to Assembly.Load by name.
		/// </summary>
		private System.Reflection.Assembly _loadAssembly()
		{
			string assemblyPath = null;
			System.Reflection.Assembly pluginDll = null;
			bool diffLocationExAlreayThrown = false;

			try
			{
				string assemblyFile = _getAssemblyPath(AssemblyName);
				assemblyPath = System.IO.Path.GetFullPath(assemblyFile);
				pluginDll = System.Reflection.Assembly.LoadFrom(assemblyFile);

				string loadedAssemblyPath = System.IO.Path.GetFullPath(pluginDll.Location);

				// Example: a request for plugins\P.dll while an assembly with the same identity is
				// already loaded from the base folder makes LoadFrom return that one, the two full
				// paths differ and loading stops.
				if (!loadedAssemblyPath.Equals(assemblyPath))
				{
					diffLocationExAlreayThrown = true;
					quatevio.Sdk.Log4Net.QuatevioLogMessage ex = InternalLogMessages.DifferentAssemblyLocationDetected(loadedAssemblyPath, assemblyPath);
					InternalLog.Warn(ex);

					throw new System.ApplicationException(ex.ToString());
				}
			}
			catch (System.Exception ex)
			{
				// The flag separates the mismatch thrown above, which must reach the caller, from
				// ordinary load errors, which are only traced before the fallback.
				if (diffLocationExAlreayThrown)
				{
					throw;
				}

				//ignore and try loading the assembly using its name, which searches the GAC
				InternalLog.Trace(InternalLogMessages.AssemblyLoadFailedOnFirstTry(assemblyPath), ex);
			}

			// Still null whenever the first attempt threw before LoadFrom returned.
			if (pluginDll == null)
			{
				try
				{
					pluginDll = System.Reflection.Assembly.Load(AssemblyName);
				}
				catch (System.Exception ex)
				{
					throw new System.ApplicationException("Unable to load assembly [" + AssemblyName + "] or [" +
					                                      assemblyPath + "]", ex);
				}
			}

			InternalLog.Trace(InternalLogMessages.SuccessfullyLoadedAssembly(AssemblyName, assemblyPath));

			return pluginDll;
		}

		/// <summary>
		/// A relative name is combined with the application base directory, so "P.dll" with base
		/// "C:\app\" becomes "C:\app\P.dll"; a rooted path is returned unchanged.
		/// </summary>
		private string _getAssemblyPath(string pluginAssemblyName)
		{
			string assemblyPath = pluginAssemblyName;

			if (!System.IO.Path.IsPathRooted(pluginAssemblyName))
			{
				assemblyPath = System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, pluginAssemblyName);
			}

			InternalLog.DebugDelayed(InternalLogMessages.TryLoadingAssembly(assemblyPath));

			return assemblyPath;
		}

		private void _createPlugin()
		{
			try
			{
				System.Reflection.Assembly pluginDll = _loadAssembly();

				// The type name is matched ignoring case, and a name not found in the assembly
				// yields null, which is handled below.
				_innerPlugin = pluginDll.CreateInstance(TypeName, true, System.Reflection.BindingFlags.CreateInstance,
					null, ConstructorArguments, System.Globalization.CultureInfo.InvariantCulture, null);

				// Set only after construction succeeds, so it stays null when loading or the
				// constructor throws.
				QuatevioStrongNamed = AssemblySignatureCheck.AssemblyHasCorporateStrongName(pluginDll);
			}
			catch (System.Exception ex)
			{
				throw new System.ApplicationException(
					"Unable to load assembly [" + AssemblyName + "]. Check Exception in Plugin.InternalLog", ex);
			}

			if (_innerPlugin == null)
			{
				throw new System.ApplicationException("Plugin assembly instance with type " + TypeName +
				                                      " could not be created");
			}

			// Kept for the event, GetVersion and OverrideConfig lookups in the later Init steps.
			_innerPluginType = _innerPlugin.GetType();
		}

		private void _attachPluginMethods()
		{
			System.Type pluginStandardType = typeof(TPlugin);

			System.Collections.Generic.List<System.Reflection.MethodInfo> interfaceMethods = pluginStandardType.GetMethods().ToList();
			// Methods of every inherited interface are added as well, since GetMethods on an
			// interface type does not return the members of its base interfaces; ICloneable,
			// IPluginInternal (which the wrapper implements itself) and the interface itself are excluded by name.
			foreach (System.Reflection.MethodInfo[] concreteInterfaceMethods in pluginStandardType.GetInterfaces()
				         .Where(type => type.Name != "ICloneable" && type.Name != nameof(IPluginInternal) && type.Name != pluginStandardType.Name).ToList()
				         .Select(type => type.GetMethods()))
			{
				interfaceMethods.AddRange(concreteInterfaceMethods);
			}

			foreach (System.Reflection.MethodInfo interfaceMethod in interfaceMethods)
			{
				try
				{
					//work arround: [Optional] default parameters are nit working across boundaries
					System.Type[] interfaceParams = interfaceMethod.GetParameters()
						.Where(i => i.GetCustomAttributes(typeof(System.Runtime.InteropServices.OptionalAttribute), true).Length < 1)
						.Select(j => j.ParameterType).ToArray();

					//work arround for Issue: The methodinfo for methods with out or ref parameter types from the interface don't seem to work with the methodinfo given by the concrete plugin types
					System.Reflection.MethodInfo pluginMethod =
						_innerPlugin.GetType().GetMethod(interfaceMethod.Name, interfaceParams);

					// Example: interface method Foo(int a, [Optional] string b) is searched on the
					// plugin as Foo(int), so the plugin must declare that shorter signature.
					if (pluginMethod == null)
					{
						throw new System.ApplicationException("Plugin does not support method " +
						                                      string.Join(", ",
							                                      interfaceParams.Select(p => p.FullName)) + "]. Check Exception in Plugin.InternalLog");
					}

					// The match must be exact; a plugin returning a derived type is rejected.
					if (pluginMethod.ReturnType != interfaceMethod.ReturnType)
					{
						throw new System.ApplicationException(
							"the Plugin method's return type does not match with the interface signature");
					}

					// The first MethodInfo found for a name wins, so Invoke always calls that one
					// for every later overload of the same name.
					if (!_innerPluginMethods.ContainsKey(interfaceMethod.Name))
					{
						//some methods occur multiple times because of overloading issues
						_innerPluginMethods.Add(interfaceMethod.Name, pluginMethod);
					}
				}
				catch (System.Exception ex)
				{
					// A single method that cannot be mapped stops the whole mapping; Init wraps
					// this exception and clears the instance.
					throw new System.ApplicationException(
						"unable to setup plugin method [" + interfaceMethod.Name + "]. Check Exception in Plugin.InternalLog", ex);
				}
			}
		}

		/// <summary>
		/// The event's handler type must fit LogPluginEvent(int, string, Exception) for
		/// CreateDelegate to succeed; a mismatch is logged as a warning, while a missing event is
		/// only traced.
		/// </summary>
		private void _attachPluginEvents()
		{
			try
			{
				System.Reflection.EventInfo logPluginEventInfo = _innerPluginType.GetEvent("LogEvent");

				if (logPluginEventInfo == null)
				{
					InternalLog.Trace(InternalLogMessages.CouldNotAttachEvent("LogEvent", TypeName,
						AssemblyName));
					return;
				}

				System.Type tEventLog4Net = logPluginEventInfo.EventHandlerType;
				// Looked up on the runtime wrapper type, so an override of LogPluginEvent in a
				// derived wrapper is the one bound.
				System.Reflection.MethodInfo methodLog4Net =
					PluginWrapperType.GetMethod("LogPluginEvent", System.Reflection.BindingFlags.Instance |
					                                              System.Reflection.BindingFlags.Public);
				logPluginEventInfo.GetAddMethod().Invoke(_innerPlugin,
					new object[] { System.Delegate.CreateDelegate(tEventLog4Net, this, methodLog4Net) });
			}
			catch (System.Exception ex)
			{
				InternalLog.Warn(
					InternalLogMessages.CouldNotAttachEvent("LogEvent", TypeName, AssemblyName), ex);
			}
		}

		/// <summary>
		/// Same scheme as _attachPluginEvents, with a handler that must fit
		/// LogTelemetryEvent(string, string, string, bool).
		/// </summary>
		private void _attachTelemetryEvents()
		{
			try
			{
				System.Reflection.EventInfo logTelemetryEventInfo = _innerPluginType.GetEvent("LogTelemetryEvent");

				if (logTelemetryEventInfo == null)
				{
					InternalLog.Trace(InternalLogMessages.CouldNotAttachEvent("LogTelemetryEvent", TypeName,
						AssemblyName));
					return;
				}

				System.Type tEventLogTelemetry = logTelemetryEventInfo.EventHandlerType;
				System.Reflection.MethodInfo methodLogTelemetry = PluginWrapperType.GetMethod("LogTelemetryEvent",
					System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
				logTelemetryEventInfo.GetAddMethod().Invoke(_innerPlugin,
					new object[] { System.Delegate.CreateDelegate(tEventLogTelemetry, this, methodLogTelemetry) });
			}
			catch (System.Exception ex)
			{
				InternalLog.Warn(
					InternalLogMessages.CouldNotAttachEvent("LogTelemetryEvent", TypeName, AssemblyName), ex);
			}
		}

		/// <summary>
		/// A missing or non-string GetVersion throws ArgumentException on purpose to reach the
		/// fallback without a detailed log; other setup errors are traced with their exception.
		/// </summary>
		private void _setupGetVersion()
		{
			try
			{
				System.Reflection.MethodInfo getVersionMethod =
					_innerPluginType.GetMethod("GetVersion", System.Type.EmptyTypes);

				if (getVersionMethod == null)
				{
					InternalLog.Trace(InternalLogMessages.CouldNotAttachEvent("GetVersion", TypeName,
						AssemblyName));
					throw new System.ArgumentException();
				}

				if (getVersionMethod.ReturnType != typeof(string))
				{
					InternalLog.Trace(
						InternalLogMessages.GetVersionWrongReturnType(
							getVersionMethod.ReturnType.ToString(), TypeName, AssemblyName));
					throw new System.ArgumentException();
				}

				// The closure reads _innerPlugin at call time and yields null if the result is not
				// a string.
				_getVersionDelegate = () => getVersionMethod.Invoke(_innerPlugin, null) as string;
			}
			catch (System.Exception ex)
			{
				// no detailed log if no GetVersion at all in plugin
				if (!(ex is System.ArgumentException))
				{
					InternalLog.Trace(InternalLogMessages.ErrSetupGetVersion, ex);
				}
				_getVersionDelegate = () => "unkown";
			}

			// A plugin's own GetVersion that throws is only logged, so Init goes on.
			try
			{
				InternalLog.Trace(InternalLogMessages.UsingPluginInfo(GetVersion(), TypeName));
			}
			catch (System.Exception ex)
			{
				InternalLog.Trace(InternalLogMessages.ErrSetupGetVersion, ex);
			}
		}
		
		/// <summary>
		/// The delegate calls the plugin without unwrapping, so an exception from the plugin's
		/// OverrideConfig reaches callers wrapped in TargetInvocationException.
		/// </summary>
		private void _setupOverrideConfig()
		{
			System.Reflection.MethodInfo overrideConfigMethod =
				_innerPluginType.GetMethod("OverrideConfig", new System.Type[] { typeof(System.Xml.Linq.XElement) });
			
			if (overrideConfigMethod == null)
			{
				InternalLog.Trace(
					InternalLogMessages.OverrideConfigMethodNotFound(TypeName, AssemblyName));
				_overrideConfigDelegate = (element) => { };
				return;
			}

			_overrideConfigDelegate = (element) =>
			{
				overrideConfigMethod.Invoke(_innerPlugin, new object[1] { element });
			}; 
			
		}
	}

	/// <summary>
	/// Checks whether an assembly's public key token equals the fixed token, byte for byte.
	/// </summary>
	public static class AssemblySignatureCheck
	{
		public static bool AssemblyHasCorporateStrongName(System.Reflection.Assembly assembly)
		{
			if (assembly == null)
			{
				throw new System.ArgumentNullException(nameof(assembly));
			}

			byte[] hard_coded_quatevio_token = new byte[] { 0x06, 0x00, 0xC8, 0xDD, 0x14, 0x73, 0x0B, 0xDD };
			// An unsigned assembly yields an empty token, which fails the length comparison and
			// returns false.
			byte[] publicKeyToken = assembly.GetName().GetPublicKeyToken();

			if (hard_coded_quatevio_token.Length.Equals(publicKeyToken.Length))
			{
				// True is returned only when the last byte also matches; the first mismatch breaks
				// out to the false result.
				for (int i = 0; i < hard_coded_quatevio_token.Length; i++)
				{
					if (!hard_coded_quatevio_token[i].Equals(publicKeyToken[i]))
						break;

					if (i == hard_coded_quatevio_token.Length - 1)
						return true;
				}
			}

			return false;
		}
	}
}
