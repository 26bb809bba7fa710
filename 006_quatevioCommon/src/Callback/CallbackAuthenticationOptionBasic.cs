/*
 * Holds one callback authentication entry of the basic kind: a URL pattern, an order index and a
 * BasicAuthenticationOptions object. Each property is a plain read-write pass-through to its
 * field, with no checks.
 */
using quatevio.Common.Callback.Authentication;
using System;

namespace quatevio.Common.Callback
{
    public class CallbackAuthenticationOptionBasic : ICallbackAuthenticationOption
    {
        /// <summary>
        /// Basic is only the starting value. The Type setter accepts any value, so Type reports
        /// whatever was last assigned rather than staying fixed by the class.
        /// </summary>
        private quatevio.Common.Callback.CallbackAuthenticationType _type = quatevio.Common.Callback.CallbackAuthenticationType.Basic;
        private string _urlPattern;
        private int _orderIndex;
        private BasicAuthenticationOptions _options;
        public CallbackAuthenticationType Type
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
        /// Null until assigned, since nothing here creates a default options object.
        /// </summary>
        public BasicAuthenticationOptions Options
        {
            get
            {
                return _options;
            }
            set
            {
                _options = value;
            }
        }
    }
}
