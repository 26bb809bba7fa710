using System;
using System.Threading;
using System.Security.Claims;
using System.Threading.Tasks;
using quatevio.Plugin.Internal;

namespace quatevio.Plugin.Callback
{
    /// <summary>
    /// Stands in for the loaded extension.
    /// </summary>
    public class CallbackSenderPluginWrapper : AbstractPluginWrapper<ICallbackSenderPlugin>, ICallbackSenderPlugin
    {
        public const string XmlPluginName = "CallbackSenderPlugin";

        public CallbackSenderPluginWrapper(string assemblyName, string typeName)
            : base(assemblyName, typeName)
        {
        }

        #region ICallbackSenderPlugin Members
        public async Task SendCallbackAsync(string uri, CancellationToken token)
        {
            // Awaits the Task returned by the "SendCallbackAsync" member, so the extension's completion
            // and failures reach the caller.
            await this.Invoke<Task>("SendCallbackAsync", uri, token);
        }
        #endregion
    }
}
