/*
 * Members a host uses to identify, version, configure and receive logging and telemetry from a
 * loaded plugin wrapper, plus its signing check.
 */
using System.Xml.Linq;

namespace quatevio.Plugin.Internal
{
    public interface IPluginInternal
    {
        string AssemblyName { get; }
        string TypeName { get; }
        string GetVersion();
        void LogTelemetryEvent(string identifier, string type, string value, bool isError);
        void LogPluginEvent(int logType, string message, System.Exception ex);
        bool OverrideConfigSupported { get; }
        void OverrideConfig(XElement element);
        bool IsCorporateStrongNamed();
    }
}
