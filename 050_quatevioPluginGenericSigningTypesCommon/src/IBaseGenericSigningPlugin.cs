namespace quatevio.Plugin.GenericSigning.Types.Common
{
    /// <summary>
    /// Common base of the versioned plugin contracts; it adds no member a plugin must implement.
    /// </summary>
    public interface IBaseGenericSigningPlugin
    {
    }
}
