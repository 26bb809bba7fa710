using System;
using quatevio.Sdk.Log4Net;

namespace Examples
{
    // quatevio.Sdk.Log4Net: a structured message with a named value written through log4net to the console, and
    // a call measured with telemetry.
    public static class SdkLog4Net
    {
        public static int Run(string[] args)
        {
            log4net.Config.BasicConfigurator.Configure();
            IQuatevioLog log = QuatevioLogCollector.Create("Example");
            log.Warn(ImmutableQuatevioLogMessage.Create("Plugin \"{PluginName}\" is slow", (QuatevioLogPropertyKey.Create("PluginName"), args.Length > 0 ? args[0] : "demo")));
            int answer = log.RunWithTelemetry("Compute", () => 6 * 7);
            Console.WriteLine("answer " + answer);
            return 0;
        }
    }
}
