/*
 * Log message definitions for plugin events, built on the SDK's immutable log message types.
 */
using quatevio.Sdk.Log4Net;

namespace quatevio.Plugin.Internal
{
    public class PluginLogMessages : ImmutableQuatevioLogMessage
    {
        public PluginLogMessages()
        {

        }

        public static QuatevioLogMessage DefaultPluginLogMessage(string message)
        {
            // Creates a message named "DefaultPluginLogMessage" that holds the given text under
            // the PluginMessage property key.
            return ImmutableQuatevioLogMessage.Create("DefaultPluginLogMessage", (PluginLogMessagePropertyKey.PluginMessage, message));
        }

        public class PluginLogMessagePropertyKey : QuatevioLogPropertyKey
        {
            public PluginLogMessagePropertyKey()
            {
            }

            /// <summary>
            /// Static key shared by every plugin message; its name comes from nameof, so renaming
            /// the field also renames the key.
            /// </summary>
            public static QuatevioLogPropertyKey PluginMessage = QuatevioLogPropertyKey.Create(nameof(PluginMessage));
        }
    }
}
