/*
 * Pairs an on/off flag with an optional WebProxy for callback requests. Construction sets the flag
 * and leaves Proxy null.
 */
using System.Net;

namespace quatevio.Common.Callback.Proxy
{
    public class CallbackProxySettings
    {
        private bool _isEnabled;
        private WebProxy _proxy;

        public CallbackProxySettings(bool isEnabled)
        {
            this.IsEnabled = isEnabled;
            // Proxy stays null even when isEnabled is true, so an enabled instance has no proxy
            // until one is assigned.
            this.Proxy = null;
        }
        public bool IsEnabled
        {
            get
            {
                return _isEnabled;
            }
            set
            {
                _isEnabled = value;
            }
        }

        public WebProxy Proxy
        {
            get
            {
                return _proxy;
            }
            set
            {
                _proxy = value;
            }
        }
    }
}
