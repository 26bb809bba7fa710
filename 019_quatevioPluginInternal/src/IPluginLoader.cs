/*
 * A contract for building a plugin from PluginSettings through a wrapper type: Load returns the
 * plugin interface, and LoadPluginWrapper returns the wrapper itself.
 */
namespace quatevio.Plugin.Internal
{
    public interface IPluginLoader<TPluginInterface>
        where TPluginInterface : class
    {
        TPluginInterface Load<TPluginWrapper>(PluginSettings pluginSettings) where TPluginWrapper : AbstractPluginWrapper<TPluginInterface>;

        TPluginWrapper LoadPluginWrapper<TPluginWrapper>(PluginSettings pluginSettings) where TPluginWrapper : AbstractPluginWrapper<TPluginInterface>;
    }
}
