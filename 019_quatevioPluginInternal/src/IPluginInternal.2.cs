/*
 * Declares a plugin contract: the assembly and type it targets, its constructor arguments, its
 * version, initialization, an optional configuration override, calls to methods by name, and
 * plugin and telemetry logging hooks.
 */
using System;
using System.Xml.Linq;

namespace quatevio.Plugin.Internal
{
    public interface IPluginInternal
    {
        string AssemblyName { get; }
        string TypeName { get; }
        object[] ConstructorArguments { get; }
        bool OverrideConfigSupported { get; }
        string GetVersion();
        void LogPluginEvent(int logType, string message, Exception ex);
        void LogTelemetryEvent(string identifier, string type, string value,
            bool isError);
        void OverrideConfig(XElement element);
        T Invoke<T>(string methodName, object[] parameters);
        void Invoke(string methodName, object[] parameters);
        void Init();
        bool IsCorporateStrongNamed();
    }
}
