/*
 * Contract for a hosted plugin: it names the assembly, type and constructor arguments used to
 * create it, takes log and telemetry events, accepts override configuration as XML and runs
 * methods by name.
 */
using System;
using System.Xml.Linq;

namespace quatevio.Plugin.Internal
{
    public interface IPluginInternal
    {
		String AssemblyName { get; }
		String TypeName { get; }
		Object[] ConstructorArguments { get; }

		Boolean OverrideConfigSupported { get; }

		String GetVersion();
		void LogPluginEvent(Int32 logType, String message, Exception ex);
		void LogTelemetryEvent(String identifier, String type, String value, Boolean isError);
		void OverrideConfig(XElement element);

		/// <summary>
		/// Methods are chosen by name string; the generic overload returns a typed result, and the
		/// overload below returns nothing.
		/// </summary>
		T Invoke<T>(String methodName, Object[] parameters);

		void Invoke(String methodName, Object[] parameters);

		void Init();

		Boolean IsCorporateStrongNamed();
	}
}
