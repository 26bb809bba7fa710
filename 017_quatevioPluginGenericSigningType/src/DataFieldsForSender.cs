namespace quatevio.Plugin.GenericSigning.Types.v2.Types
{
    /// <summary>
    /// Class containing the data fields required for sender
    /// </summary>
    public class DataFieldsForSender : v1.Types.DataFieldsForSender
    {
    }
}
