namespace quatevio.Plugin.GenericSigning.Types.v2.Types
{
    /// <summary>
    /// Class containing the result of the automatic sign operation.
    /// </summary>
    public class AutomaticSignResult : v1.Types.AutomaticSignResult
    {
    }
}
