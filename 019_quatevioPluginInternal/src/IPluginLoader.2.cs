/*
 * Loader contract that turns parsed plugin settings into a plugin instance, with the wrapper type
 * supplied at each call.
 */
namespace quatevio.Plugin.Internal
{
    public interface IPluginLoader<TPluginInterface> where TPluginInterface : IPluginInternal
    {
		TPluginInterface Load<TPluginWrapper>(PluginSettings pluginSettings) where TPluginWrapper : AbstractPluginWrapper<TPluginInterface>;
	}
}
