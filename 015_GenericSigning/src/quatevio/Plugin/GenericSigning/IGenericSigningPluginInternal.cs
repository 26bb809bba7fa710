using quatevio.Plugin.Internal;

namespace quatevio.Plugin.GenericSigning
{
    /// <summary>
    /// The plugin contract of each version joined with the loader's wrapper contract; the wrappers
    /// implement these, the plugins only the contract of their version.
    /// </summary>
    public interface IGenericSigningPluginInternal : Types.v1.IGenericSigningPlugin, IPluginInternal
    {
    }

    public interface IGenericSigningPluginInternalV1 : Types.v1.IGenericSigningPlugin, IPluginInternal
    {
    }

    public interface IGenericSigningPluginInternalV2 : Types.v2.IGenericSigningPlugin, IPluginInternal
    {
    }

    public interface IGenericSigningPluginInternalV3 : Types.v3.IGenericSigningPlugin, IPluginInternal
    {
    }
}
