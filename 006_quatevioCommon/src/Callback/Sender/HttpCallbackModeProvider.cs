/*
 * Returns the fixed HTTP callback mode given at construction, which CallbackSenderService uses as
 * its key for cached clients.
 */
using quatevio.Common.Configuration;

namespace quatevio.Common.Callback.Sender
{
	public class HttpCallbackModeProvider : IHttpCallbackModeProvider
    {
		private readonly HttpCallbackMode _Mode;

        public HttpCallbackModeProvider(HttpCallbackMode httpCallbackMode)
        {
			this._Mode = httpCallbackMode;
        }

        public HttpCallbackMode Get()
        {
			return this._Mode;
        }
    }

}
