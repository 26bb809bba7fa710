/*
 * Declares the callback-sending contract; the wrapper forwards each call to a plugin by method
 * name.
 */
using System.Threading;
using System.Threading.Tasks;
using quatevio.Plugin.Internal;

namespace quatevio.Plugin.Callback
{
	public interface ICallbackSenderPlugin : IPluginInternal
	{
		/// <summary>
		/// Renaming this breaks the wrapper, which invokes the plugin method by this name.
		/// </summary>
		Task SendCallbackAsync(string uri, CancellationToken token);
	}
}
