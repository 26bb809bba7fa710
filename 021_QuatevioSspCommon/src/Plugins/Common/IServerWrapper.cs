namespace Quatevio.Ssp.Common.Plugins.Common
{
    /// <summary>
    /// Base of the server wrapper contracts; it is not in this repository and no member of it is
    /// used here.
    /// </summary>
    public interface IServerWrapper
    {
    }
}
