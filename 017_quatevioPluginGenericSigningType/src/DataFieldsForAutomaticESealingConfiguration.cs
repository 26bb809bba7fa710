namespace quatevio.Plugin.GenericSigning.Types.v2.Types
{
    /// <summary>
    /// Class containing the data fields required for automatic eseal configuration.
    /// </summary>
    public class DataFieldsForAutomaticESealingConfiguration : v1.Types.DataFieldsForAutomaticESealingConfiguration
    {
    }
}
