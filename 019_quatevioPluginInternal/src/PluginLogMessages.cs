/*
 * Defines one log message format for text coming from plugins, carrying that text under the
 * pluginMessage property.
 */
using quatevio.Sdk.Log4Net;

namespace quatevio.Plugin.Internal
{
    public class PluginLogMessages : ImmutableQuatevioLogMessage
    {
        public class PluginLogMessagePropertyKey : QuatevioLogPropertyKey
        {
            public static QuatevioLogPropertyKey PluginMessage = QuatevioLogPropertyKey.Create( "pluginMessage" );
        }

        public static QuatevioLogMessage DefaultPluginLogMessage(string message)
        {
            // The property key's name matches the {pluginMessage} placeholder, which ties the
            // supplied text to that slot in the template.
            return ImmutableQuatevioLogMessage.Create(
                "Plugin message -> [{pluginMessage}]",
                (PluginLogMessagePropertyKey.PluginMessage, message) );
        }
    }
}
