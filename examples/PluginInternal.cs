using System;
using System.Text;
using System.Xml.Linq;
using log4net.Core;
using log4net.Repository.Hierarchy;
using quatevio.Common.Xml;
using quatevio.Common.Xml.Parsing;
using quatevio.Common.Xml.String;
using quatevio.Plugin.Callback;
using quatevio.Plugin.Internal;

namespace Examples
{
    // quatevio.Plugin.Internal: the server's part. A plugin's settings XML is parsed, the plugin is loaded from the
    // directory of this program through PluginLoader (an encrypted and an escaped setting pushed into it) and
    // handed back as its wrapper; a disabled and a missing plugin give null and a log line.
    // The plugins are the small test plugins of tests/Plugins, copied beside Examples.exe.
    public static class PluginInternal
    {
        // Stands in for the server's decryptor of "#enc:" settings: the value is plain base64.
        private class Base64Decryptor : IStringDecryptor
        {
            public string Decrypt(string encryptedString) => Encoding.UTF8.GetString(Convert.FromBase64String(encryptedString));
        }

        internal static string Settings(string assembly, string type, string settings = "", bool enabled = true) =>
            $"<Plugin><PluginAssembly>{assembly}</PluginAssembly><PluginType>{type}</PluginType><Enabled>{enabled}</Enabled><Settings>{settings}</Settings></Plugin>";

        internal static TPlugin Load<TPlugin, TWrapper>(string settingsXml) where TPlugin : class, IPluginInternal where TWrapper : AbstractPluginWrapper<TPlugin>
        {
            if (!((Hierarchy)log4net.LogManager.GetRepository()).Configured)
            {
                log4net.Config.BasicConfigurator.Configure();
                ((Hierarchy)log4net.LogManager.GetRepository()).Root.Level = Level.Warn;
            }
            PluginSettings settings = new PluginSettingsXmlParser(new XmlUtils(), new ParseXElement(new StringParser())).GetSettingsFromXml(XElement.Parse(settingsXml));
            return new PluginLoader<TPlugin>(new Lazy<IStringDecryptor>(() => new Base64Decryptor())).Load<TWrapper>(settings);
        }

        public static int Run(string[] args)
        {
            log4net.Config.BasicConfigurator.Configure();
            ((Hierarchy)log4net.LogManager.GetRepository()).Root.Level = Level.All;
            string secret = Convert.ToBase64String(Encoding.UTF8.GetBytes("s3cret"));
            string xml = Settings("TestPlugins.Callback.dll", "TestPlugins.CallbackPlugin", $"<Token>#enc:{secret}</Token><Note>#esc:hello</Note>");
            Console.WriteLine("settings: " + xml);

            ICallbackSenderPlugin plugin = Load<ICallbackSenderPlugin, CallbackSenderPluginWrapper>(xml);
            Console.WriteLine("loaded " + plugin?.TypeName + " version " + plugin?.GetVersion());
            ICallbackSenderPlugin disabled = Load<ICallbackSenderPlugin, CallbackSenderPluginWrapper>(Settings("TestPlugins.Callback.dll", "TestPlugins.CallbackPlugin", enabled: false));
            ICallbackSenderPlugin missing = Load<ICallbackSenderPlugin, CallbackSenderPluginWrapper>(Settings("Missing.dll", "TestPlugins.CallbackPlugin"));
            Console.WriteLine("disabled plugin: " + (disabled == null ? "null" : "loaded") + ", missing plugin: " + (missing == null ? "null" : "loaded"));
            return plugin != null && disabled == null && missing == null ? 0 : 1;
        }
    }
}
