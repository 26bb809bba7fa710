namespace quatevio.Plugin.GenericSigning.Types.Common
{
    /// <summary>
    /// Marks the data-field types of every contract version.
    /// </summary>
    public interface IBaseDataField
    {
    }
}
