/*
 * Loads one plugin behind TPluginInterface by reflectively constructing a wrapper from the
 * configured assembly and type strings and then calling Init. If the plugin accepts override
 * settings, their values are decoded and passed to OverrideConfig. Load returns default (null, as
 * the interface is a reference type) when the plugin is disabled or misconfigured, or when loading
 * throws, and it logs the reason.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml.Linq;
using quatevio.Sdk.Log4Net;

namespace quatevio.Plugin.Internal
{
    public class PluginLoader<TPluginInterface> : IPluginLoader<TPluginInterface>
        where TPluginInterface : class, IPluginInternal
    {
        private readonly IQuatevioLog _log;
        /// <summary>
        /// Lazy, so the decryptor is only created when the first "#enc:" value is met.
        /// </summary>
        private readonly Lazy<IStringDecryptor> _stringDecryptor;
        private readonly Type _pluginType;

        public PluginLoader(Lazy<IStringDecryptor> stringDecryptor)
        {
            _pluginType = typeof(TPluginInterface);
            // Each plugin interface gets its own logger, for example "quatevio.Plugin.IFoo.Loader"
            // when the interface is named IFoo.
            string logName = $"quatevio.Plugin.{_pluginType.Name}.Loader";
            _log = QuatevioLogCollector.Create(logName);
            _stringDecryptor = stringDecryptor;
        }

        public TPluginInterface Load<TPluginWrapper>(PluginSettings pluginSettings)
            where TPluginWrapper : AbstractPluginWrapper<TPluginInterface>
        {
            _log.Trace(InternalLogMessages.StartLoadingAssembly(pluginSettings.Assembly, pluginSettings.Type));

            if (!pluginSettings.Enabled)
            {
                _log.Trace(InternalLogMessages.AbortLoadingPluginDisabled);
                return default;
            }

            // Whitespace-only values count as missing. This also keeps null out of CreateInstance,
            // where GetType would throw on it.
            if (string.IsNullOrWhiteSpace(pluginSettings.Assembly) || string.IsNullOrWhiteSpace(pluginSettings.Type))
            {
                _log.Warn(InternalLogMessages.AbortLoadingPluginPathAndNameNotConfiguredCorrectly);
                return default;
            }

            try
            {
                TPluginInterface plugin = CreateInstance(typeof(TPluginWrapper), new object[] { pluginSettings.Assembly, pluginSettings.Type });

                if (plugin == null)
                {
                    _log.Warn(InternalLogMessages.CouldNotCreateAnInstanceOfPluginWithSpecifiedType(_pluginType));
                    return default;
                }

                // Init runs before any override settings are applied. It also runs for plugins
                // that take no override settings.
                plugin.Init();

                if (!plugin.OverrideConfigSupported || pluginSettings.Settings == null)
                {
                    return plugin;
                }

                // The XElement copy constructor makes a deep copy, so the trace below shows the
                // stored values while the original is decoded in place.
                XElement loggedSettings = new XElement(pluginSettings.Settings);

                foreach (XElement setting in pluginSettings.Settings.Elements())
                {
                    // The match ignores case, so "#ENC:" matches as well. Substring(5) drops the
                    // prefix, and the decryptor's output replaces the element value. Only direct
                    // child elements are examined.
                    if (setting.Value.StartsWith("#enc:", StringComparison.InvariantCultureIgnoreCase))
                    {
                        setting.Value = _stringDecryptor.Value.Decrypt(setting.Value.Substring(5));
                    }
                    // This check runs after decryption, so a decrypted value that itself starts
                    // with "#esc:" is unescaped as well. Substring(5) removes the 5-character
                    // prefix, so "#esc:abc" becomes "abc".
                    if (setting.Value.StartsWith("#esc:", StringComparison.InvariantCultureIgnoreCase))
                    {
                        setting.Value = setting.Value.Substring(5);
                    }
                }

                _log.Trace(InternalLogMessages.ConfiguringPluginWithSettings(_pluginType.Name, loggedSettings));

                try
                {
                    plugin.OverrideConfig(pluginSettings.Settings);
                }
                catch (NotImplementedException)
                {
                    // A NotImplementedException only earns a warning, and the plugin is still
                    // returned. Any other exception falls through to the outer catch, and Load
                    // returns default.
                    _log.Warn(InternalLogMessages.PluginDoesNotHaveImplementedOverrideConfig(_pluginType.Name));
                }

                return plugin;
            }
            catch (Exception x)
            {
                _log.Error(InternalLogMessages.FailedToLoadPluginOfTypeAndName(pluginSettings.Type, _pluginType.Name), x);
            }

            return default;
        }

        /// <summary>
        /// Matches a constructor by the runtime type of each argument, so two strings select a
        /// public (string, string) constructor. If none exists, the thrown exception is logged by
        /// Load's catch.
        /// </summary>
        private TPluginInterface CreateInstance(Type plugin, object[] arguments)
        {
            List<Type> constructorTypes = new List<Type>();

            foreach (object argument in arguments)
            {
                Type argumentType = argument.GetType();

                constructorTypes.Add(argumentType);

                _log.DebugDelayed(InternalLogMessages.CreateWrapperInstanceWithArgument(argumentType, argument));
            }

            _log.Trace(InternalLogMessages.UsingWrapperOfType(plugin.Name));

            ConstructorInfo constructor = plugin.GetConstructor(constructorTypes.ToArray());

            if (constructor == null)
            {
                throw new NullReferenceException("Constructor cannot be null.");
            }

            return (TPluginInterface)constructor.Invoke(arguments);
        }
    }
}
