/*
 * Holds one callback authentication entry handled by a plugin: a URL pattern, an order index and a
 * PluginSettings object, with Type starting as Plugin. Each property is a plain read-write
 * pass-through to its field.
 */
using quatevio.Plugin.Internal;
using System;

namespace quatevio.Common.Callback
{
    public class CallbackAuthenticationOptionPlugin : ICallbackAuthenticationOption
    {

        /// <summary>
        /// Plugin is only the starting value, and assigning Type replaces it without any check.
        /// </summary>
        private quatevio.Common.Callback.CallbackAuthenticationType _type = quatevio.Common.Callback.CallbackAuthenticationType.Plugin;
        private string _urlPattern;
        private int _orderIndex;
        private PluginSettings _settings;
        public quatevio.Common.Callback.CallbackAuthenticationType Type
        {
            get
            {
                return _type;
            }
            set
            {
                _type = value;
            }
        }

        public string UrlPattern
        {
            get
            {
                return _urlPattern;
            }
            set
            {
                _urlPattern = value;
            }
        }
        public int OrderIndex
        {
            get
            {
                return _orderIndex;
            }
            set
            {
                _orderIndex = value;
            }
        }

        /// <summary>
        /// Returns null until a PluginSettings object is assigned.
        /// </summary>
        public PluginSettings Settings
        {
            get
            {
                return _settings;
            }
            set
            {
                _settings = value;
            }
        }
    }
}
