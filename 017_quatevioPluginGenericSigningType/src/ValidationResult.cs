using quatevio.Plugin.GenericSigning.Types.v1.Types;

namespace quatevio.Plugin.GenericSigning.Types.v2.Types
{
    /// <summary>
    /// Class containing the result of the validation information
    /// </summary>
    public class ValidationResult : v1.Types.ValidationResult
    {
    }
}
