using System;
using System.Linq;
using log4net.Appender;
using log4net.Core;
using quatevio.Sdk.Log4Net;
using Xunit;

namespace quatevio.Sdk.Log4Net.Tests
{
    public class QuatevioLogTests
    {
        private static readonly QuatevioLogPropertyKey Plugin = QuatevioLogPropertyKey.Create("Plugin");

        [Fact] // 049-01
        public void WritesStructuredMessagesAndTelemetryThroughLog4Net()
        {
            var appender = new MemoryAppender();
            log4net.Config.BasicConfigurator.Configure(appender);
            IQuatevioLog log = QuatevioLogCollector.Create("LogTest");
            var failure = new InvalidOperationException("no");

            log.Error(ImmutableQuatevioLogMessage.Create("Plugin {Plugin} failed", (Plugin, "p1")), failure);
            Assert.Equal(7, log.RunWithTelemetry("Compute", () => 7));
            Assert.Throws<InvalidOperationException>(() => log.RunWithTelemetry("Fail", (Action)(() => throw failure)));

            LoggingEvent[] events = appender.PopAllEvents().Where(e => e.LoggerName == "LogTest").ToArray();
            Assert.Equal(new[] { "ERROR Plugin p1 failed", "INFO Telemetry Compute Information", "WARN Telemetry Fail Information" },
                events.Select(e => e.Level + " " + e.RenderedMessage.Split(':')[0]));
            Assert.Equal(("p1", failure), (events[0].Properties["Plugin"], events[0].ExceptionObject));
        }

        [Fact] // 049-02
        public void BuildsMessagesFromTemplatesAndValues()
        {
            MutableQuatevioLogMessage message = MutableQuatevioLogMessage.Create("Loading {Plugin}", "E7", (Plugin, "p1"), (QuatevioLogPropertyKey.Create("Try"), "2"));
            message.Properties.Add(new System.Collections.Generic.KeyValuePair<QuatevioLogPropertyKey, string>(QuatevioLogPropertyKey.Create("Extra"), "x"));
            var exception = new ApplicationException(message.ToString());
            exception.AddQuatevioLogMessage(message);

            Assert.Equal("Loading p1 [ErrorId=E7, Try=2, Extra=x]", exception.Message);
            Assert.Same(message, exception.Data["QuatevioLogMessage"]);
        }
    }
}
