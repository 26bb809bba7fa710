/*
 * Holds one callback authentication entry that carries no credentials: only a URL pattern and an
 * order index, beside a Type that starts as None.
 */
using System;

namespace quatevio.Common.Callback
{
    public class CallbackAuthenticationOptionNone : ICallbackAuthenticationOption
    {
        /// <summary>
        /// The Type setter can overwrite this default with any value, and nothing ties it back to
        /// this class.
        /// </summary>
        private quatevio.Common.Callback.CallbackAuthenticationType _type = quatevio.Common.Callback.CallbackAuthenticationType.None;
        /// <summary>
        /// Null until set, and the property stores any string as given.
        /// </summary>
        private string _urlPattern;
        private int _orderIndex;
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
    }
}
