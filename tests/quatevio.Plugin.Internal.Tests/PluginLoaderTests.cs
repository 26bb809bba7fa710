using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using log4net.Appender;
using log4net.Core;
using log4net.Repository.Hierarchy;
using quatevio.Common.Xml;
using quatevio.Common.Xml.Parsing;
using quatevio.Common.Xml.String;
using quatevio.Plugin.Callback;
using quatevio.Plugin.Internal;
using Xunit;

namespace quatevio.Plugin.Internal.Tests
{
    public class PluginLoaderTests
    {
        private class Base64Decryptor : IStringDecryptor
        {
            public string Decrypt(string encryptedString) => Encoding.UTF8.GetString(Convert.FromBase64String(encryptedString));
        }

        // A plugin whose own GetVersion fails.
        public class VersionFailingPlugin
        {
            public static string Token;
            public string GetVersion() => throw new NotSupportedException();
            public void OverrideConfig(XElement settings) => Token = settings.Element("Token")?.Value;
            public Task SendCallbackAsync(string uri, CancellationToken token) => Task.CompletedTask;
        }

        private static readonly MemoryAppender Log = new MemoryAppender();

        static PluginLoaderTests()
        {
            log4net.Config.BasicConfigurator.Configure(Log);
            ((Hierarchy)log4net.LogManager.GetRepository()).Root.Level = Level.All;
        }

        private static string Logged() => string.Join("\n", Log.PopAllEvents().Select(e => $"{e.Level} {e.LoggerName}: {e.RenderedMessage}"));

        private static PluginSettings Settings(string assembly, string type = "TestPlugins.CallbackPlugin", string enabled = "true", string settings = "") =>
            new PluginSettingsXmlParser(new XmlUtils(), new ParseXElement(new StringParser())).GetSettingsFromXml(XElement.Parse(
                $"<CallbackSenderPlugin><PluginAssembly>{assembly}</PluginAssembly><PluginType>{type}</PluginType><Enabled>{enabled}</Enabled><Settings>{settings}</Settings></CallbackSenderPlugin>"));

        private static ICallbackSenderPlugin Load(PluginSettings settings) =>
            new PluginLoader<ICallbackSenderPlugin>(new Lazy<IStringDecryptor>(() => new Base64Decryptor())).Load<CallbackSenderPluginWrapper>(settings);

        [Fact] // 019-01, 019-02, 019-06
        public void LoadsAnEnabledPluginFromItsSettingsXml()
        {
            PluginSettings settings = Settings("TestPlugins.Callback.dll");
            Assert.True(settings.Enabled);
            Assert.True(settings.Equals(new PluginSettings { Assembly = "TestPlugins.Callback.dll", Type = "TestPlugins.CallbackPlugin" }));

            ICallbackSenderPlugin plugin = Load(settings);

            Assert.IsType<CallbackSenderPluginWrapper>(plugin);
            Assert.Equal("1.0", plugin.GetVersion());
            Assert.False(plugin.IsCorporateStrongNamed());
            Assert.False(AssemblySignatureCheck.AssemblyHasCorporateStrongName(typeof(PluginLoaderTests).Assembly));
        }

        [Fact] // 019-04
        public void DecryptsAndUnescapesSettingsBeforeThePluginSeesThem()
        {
            string encrypted = Convert.ToBase64String(Encoding.UTF8.GetBytes("s3cret"));
            PluginSettings settings = Settings("TestPlugins.Callback.dll", settings: $"<Token>#enc:{encrypted}</Token><Greeting>#esc:hello</Greeting>");

            Assert.NotNull(Load(settings));

            Assert.Equal("s3cret", settings.Settings.Element("Token").Value);
            Assert.Equal("hello", settings.Settings.Element("Greeting").Value);
            string logged = Logged();
            Assert.Contains("#enc:" + encrypted, logged);
            Assert.DoesNotContain("s3cret", logged);
        }

        [Fact] // 019-01: a failing GetVersion is only logged; the plugin is still loaded and configured
        public void PluginWhoseGetVersionFailsIsStillLoaded()
        {
            Assert.NotNull(Load(Settings("quatevio.Plugin.Internal.Tests.dll", typeof(VersionFailingPlugin).FullName, settings: "<Token>t0k</Token>")));
            Assert.Equal("t0k", VersionFailingPlugin.Token);
        }

        [Theory] // 019-01 error paths: null and a log line, no exception
        [InlineData("TestPlugins.Callback.dll", "TestPlugins.CallbackPlugin", "false", "TRACE quatevio.Plugin.ICallbackSenderPlugin.Loader: Plugin is disabled")]
        [InlineData("", "TestPlugins.CallbackPlugin", "true", "WARN quatevio.Plugin.ICallbackSenderPlugin.Loader: Plugin path and name not configured")]
        [InlineData("Missing.dll", "TestPlugins.CallbackPlugin", "true", "ERROR quatevio.Plugin.ICallbackSenderPlugin.Loader: Failed loading plugin")]
        [InlineData("TestPlugins.Callback.dll", "TestPlugins.NoSuchPlugin", "true", "ERROR quatevio.Plugin.ICallbackSenderPlugin.Loader: Failed loading plugin")]
        [InlineData("TestPlugins.DocumentConversion.dll", "TestPlugins.DocumentConversionPlugin", "true", "ERROR quatevio.Plugin.ICallbackSenderPlugin.Loader: Failed loading plugin")]
        public void DisabledMissingOrBrokenPluginGivesNullAndALogLine(string assembly, string type, string enabled, string logLine)
        {
            Log.Clear();

            Assert.Null(Load(Settings(assembly, type, enabled)));

            Assert.Contains(logLine, Logged());
        }

        [Theory] // 019-05, 019-07
        [InlineData(0, "DEBUG TestPlugins.CallbackPlugin: DefaultPluginLogMessage")]
        [InlineData(1, "TRACE TestPlugins.CallbackPlugin: DefaultPluginLogMessage")]
        [InlineData(2, "ERROR TestPlugins.CallbackPlugin: DefaultPluginLogMessage")]
        [InlineData(3, "WARN TestPlugins.CallbackPlugin: DefaultPluginLogMessage")]
        [InlineData(4, "FATAL TestPlugins.CallbackPlugin: DefaultPluginLogMessage")]
        [InlineData(7, "WARN CallbackSenderPluginWrapper: [7] Neither \"TraceDelayed\"-Event nor \"Delayed\"-Event was fired. Pass the message to the internal QuatevioLog instead. Message: \"plugin says hi\"")]
        public void RelaysPluginLogEventsToTheHostLog(int logType, string logLine)
        {
            var wrapper = new CallbackSenderPluginWrapper("TestPlugins.Callback.dll", "TestPlugins.CallbackPlugin");
            Log.Clear();

            wrapper.LogPluginEvent(logType, "plugin says hi", null);

            Assert.Contains(logLine, Logged());
        }

        [Fact] // 019-05, 019-03
        public void RelaysTelemetryAndReportsAnUnboundMethod()
        {
            var wrapper = new CallbackSenderPluginWrapper("TestPlugins.Callback.dll", "TestPlugins.CallbackPlugin");
            Assert.Throws<ApplicationException>(() => wrapper.IsCorporateStrongNamed());
            wrapper.Init();
            Log.Clear();

            wrapper.LogTelemetryEvent("Upload", "no such type", "12", true);
            Assert.Throws<KeyNotFoundException>(() => wrapper.Invoke<string>("SendCallback", "http://127.0.0.1/"));

            string logged = Logged();
            Assert.Contains("WARN TestPlugins.CallbackPlugin: Telemetry CallbackSenderPluginWrapper.LogTelemetry format [Upload Information: 12", logged);
            Assert.Contains("ERROR CallbackSenderPluginWrapper: [CallbackSenderPluginWrapper]: One or more message handler(s) threw", logged);
        }
    }
}
