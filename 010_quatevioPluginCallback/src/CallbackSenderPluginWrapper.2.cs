using System;
using System.Threading;
using System.Threading.Tasks;
using quatevio.Plugin.Internal;

namespace quatevio.Plugin.Callback
{
	public class CallbackSenderPluginWrapper : AbstractPluginWrapper<ICallbackSenderPlugin>, ICallbackSenderPlugin
	{
		public const string XmlPluginName = "CallbackSenderPlugin";

		public CallbackSenderPluginWrapper(string assemblyName, string typeName): base(assemblyName, typeName)
		{
		}

		public async Task SendCallbackAsync(string uri, CancellationToken token)
		{
			// The returned task is awaited so failures from the loaded plugin surface to this
			// caller; the name passed to Invoke identifies the plugin method.
			await Invoke<Task>(nameof(SendCallbackAsync), uri, token);
		}
	}
}
