/*
 * Declares the callback contract; the wrapper forwards its method to the loaded extension by name.
 */
using quatevio.Plugin.Internal;
using System.Threading;
using System.Threading.Tasks;

namespace quatevio.Plugin.Callback
{
    public interface ICallbackSenderPlugin : IPluginInternal
    {
        Task SendCallbackAsync(string uri, CancellationToken token);
    }
}
