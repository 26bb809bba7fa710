/*
 * Declares a server wrapper that fetches a customization file by product, version and id,
 * optionally forcing a cache refresh, and exposes its local cache path.
 */
using Quatevio.Ssp.Common.Plugins.Common;

namespace Quatevio.Ssp.Common.Plugins.Implementations
{
    public interface ICustomizationServiceWrapper : IServerWrapper
    {
        CustomizationServiceResult GetCustomization(string product, string version, string customizationId, string fileName, bool forceCacheUpdate, bool isOptionalEntry = false);
        string GetLocalCachePath(string product, string version, string customizationId);
        string GetServerInformation();
    }
}
