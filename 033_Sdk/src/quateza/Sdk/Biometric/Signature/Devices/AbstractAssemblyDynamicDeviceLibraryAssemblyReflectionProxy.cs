using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using quateza.Sdk.Utilities;

namespace quateza.Sdk.Biometric.Signature.Devices
{
	/// <summary>
	/// AbstractAssemblyDynamicDeviceLibraryAssemblyReflectionProxy provides access to the assembly of a device library
	/// </summary>
	public abstract class AbstractAssemblyDynamicDeviceLibraryAssemblyReflectionProxy : MarshalByRefObject, IDisposable, IAbstractAssemblyDynamicDeviceLibraryAssemblyReflectionProxy
	{
		private Assembly assembly;

		/// <summary>
		/// init AbstractAssemblyDynamicDeviceLibraryAssemblyReflectionProxy
		/// </summary>
		/// <param name="assemblyPath">path to the assmebly the AssemblyReflectionProxy should use</param>
		/// <param name="assemblyFallbackPath">if 1st try fails we'll use this assembly</param>
		protected AbstractAssemblyDynamicDeviceLibraryAssemblyReflectionProxy(string assemblyPath, string assemblyFallbackPath)
		{
			// A failed load leaves the assembly null, so the fallback path is tried only when the
			// first load fails.
			this.loadAssmebly(assemblyPath);

			if (!this.IsNativeLibraryLoaded)
			{
				if (!string.IsNullOrEmpty(assemblyFallbackPath))
				{
					this.loadAssmebly(assemblyFallbackPath);
				}
			}
		}

		public void Dispose()
		{
			Dispose(disposing: true);
			System.GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Dispose (IDisposable)
		/// </summary>
		/// <param name="disposing"></param>
		protected virtual void Dispose(bool disposing)
		{
			assembly = null;
		}

		/// <summary>
		/// Tries loading the raw bytes first, then loading by assembly name from disk; if both
		/// fail, the assembly stays null and every reflection helper returns null or does nothing.
		/// </summary>
		private void loadAssmebly(string assemblyPath)
		{
			try
			{
				// Loading from a byte array does not tie the assembly to its path.
				assembly =
					AppDomain.CurrentDomain.Load(File.ReadAllBytes(assemblyPath));
			}
			catch (Exception eLoad)
			{
				SdkLogging.Log("Could not load " + Path.GetFileName(assemblyPath) + " for " + (SystemInfo.Is64Bit() ? "x64" : "x86") + " environment from memory" + Environment.NewLine +
								assemblyPath +
								" Try reading assembly from disk..." +  
								Environment.NewLine,
					eLoad);

				// AssemblyName.GetAssemblyName reads the file's identity, and the load then
				// resolves that name through the normal probing rules.
				try { assembly = AppDomain.CurrentDomain.Load(AssemblyName.GetAssemblyName(assemblyPath)); }
				catch (Exception eReadAssembly) { SdkLogging.Log("Could not load " + Path.GetFileName(assemblyPath) + " for " + (SystemInfo.Is64Bit() ? "x64" : "x86") + " environment from disk" + Environment.NewLine + assemblyPath 
					+ Environment.NewLine + Environment.NewLine, eReadAssembly); }
			}
		}

		/// <summary>
		/// Is the native library loaded successfully
		/// </summary>
		/// <returns>returns true if the native library has been loaded successfully otherwise returns false</returns>
		public bool IsNativeLibraryLoaded
		{
			get
			{
				return (this.assembly != null);
			}
		}
		
		/// <summary>
		/// returns the version of of the device library
		/// </summary>
		/// <returns>the version of the device library</returns>
		public Version GetVersion()
		{
			if (this.assembly == null)
				return null;

			return assembly.GetName().Version;
		}

		/// <summary>
		/// Get the type with the specified name in the assembly
		/// </summary>
		/// <param name="typeName">The type to find.</param>
		/// <returns>Returns a Type object representing the type with the specified name, if the type is found in this assembly; otherwise, null</returns>
		public Type GetType(string typeName)
		{
			if (this.assembly == null)
				return null;

			return assembly.GetType(typeName);
		}

		/// <summary>
		/// Gets the value of the specified property
		/// </summary>
		/// <param name="o">an instance of the object from which to get the property</param>
		/// <param name="propertyName">The name of the property to get</param>
		/// <returns>Returns an object that is the property value</returns>
		public object GetPropertyValue(object o, string propertyName)
		{
			/* get the property of an object by the instance and type name of the property */
			PropertyInfo pInfo = null;
			if (this.IsNativeLibraryLoaded)
			{
				// Lookup uses the runtime type of o, so o must not be null once the library is
				// loaded.
				pInfo = o.GetType().GetProperty(propertyName);
			}

			if (pInfo != null)
				return pInfo.GetValue(o);

			return null;
		}

		/// <summary>
		/// Sets the property value of the attribute. 
		/// </summary>
		/// <param name="o">an instance of the object from which to get the property</param>
		/// <param name="propertyName">The name of the property to set</param>
		/// <param name="value">the  new property value of the attribute</param>
		public void SetPropertyValue(object o, string propertyName, object value)
		{
			/* get the property of an object by the instance and type name of the property, set the new value */
			PropertyInfo pInfo = null;
			if (this.IsNativeLibraryLoaded)
			{
				pInfo = o.GetType().GetProperty(propertyName);
			}

			if (pInfo != null)
				pInfo.SetValue(o, value);
		}

		/// <summary>
		/// calls the specified void method
		/// </summary>
		/// <param name="o">an instance of the object from which to call the method</param>
		/// <param name="methodName">The name of the method to call</param>
		/// <param name="arguments">arguments of the call</param>
		public void InvokeMethod(object o, string methodName, object[] arguments = null)
		{
			this.InvokeMethodCore(o, methodName, arguments);
		}


		/// <summary>
		/// Invoke Method
		/// </summary>
		/// <typeparam name="T">Returntype for call</typeparam>
		/// <param name="o">an instance of the object from which to call the method</param>
		/// <param name="methodName">The name of the method to call</param>
		/// <param name="arguments">TAn array of argument values to pass to the member invoked. Pass null if methodName has no parameters.</param>
		/// <returns></returns>
		public T InvokeMethod<T>(object o, string methodName, object[] arguments = null)
		{
			try
			{
				object result = this.InvokeMethodCore(o, methodName, arguments);

				var t = typeof(T);
				if (t.IsGenericType &&
				    typeof(Nullable<>) == t.GetGenericTypeDefinition())
				{
					Type underlyingType = Nullable.GetUnderlyingType(t);
					t = underlyingType;
				}

				if (t.IsEnum)
				{
					// Enum results go through Int32, so an enum with values beyond the Int32 range
					// makes Convert.ToInt32 throw OverflowException, which is not caught here.
					return (T)Enum.ToObject(t, Convert.ToInt32(result));
				}
				else
				{
					// Convert.ChangeType needs the result to implement IConvertible; a null result
					// gives default(T), e.g. null for int? and 0 for int.
					return (T)(result == null ? default(T) : Convert.ChangeType(result, t));
				}
			}
			catch (InvalidCastException)
			{
				return default(T);
			}
		}

		private object InvokeMethodCore(object o, string methodName, object[] arguments)
		{
			if (this.IsNativeLibraryLoaded)
			{
				// i'm unsure if the method is overridden and has more then one method signature.
				// let's try each possible combination
				MethodInfo mInfo = null;
				// Each bit of the counter marks one argument as by-ref, and the highest bit
				// belongs to the first argument. For 3 arguments, the values 0..7 try every by/ref
				// mix, starting with all by-value.
				if (arguments != null && arguments.Length > 0)
				{
					for (var wayyy = 0; wayyy < Math.Pow(2, arguments.Length); wayyy++)
					{
						BitArray bits = new BitArray(new[] { wayyy });
						// Argument types come from the runtime values, so a null argument throws
						// here.
						mInfo = o.GetType().GetMethod(methodName, (from object _ in arguments
																	select _.GetType()).Select((t, i) => bits[arguments.Length-1-i] ? t.MakeByRefType() : t).ToArray());
						if (mInfo != null)
							break;
					}
				}
				else
				{
					mInfo = o.GetType().GetMethod(methodName);
				}

				try
				{
					// If no overload matches, mInfo is null and the call returns null without
					// invoking anything.
					return mInfo?.Invoke(o, arguments);
				}
				catch (Exception e)
				{
					// Any exception from the target is wrapped, and its text is added to the
					// message.
					throw new Exception("Method '" + methodName + "' of dynamic AssemblyReflectionProxy-Device throws exception." + Environment.NewLine +
					                    "Exception" + e);
				}
			}
			return null;
		}
	}
}
