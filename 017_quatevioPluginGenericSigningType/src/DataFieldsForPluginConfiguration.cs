namespace quatevio.Plugin.GenericSigning.Types.v2.Types
{
    /// <summary>
    /// Class containing the data fields required for sender plugin configuration
    /// </summary>
    public class DataFieldsForPluginConfiguration : v1.Types.DataFieldsForPluginConfiguration
    {
    }
}
