using quatevio.Plugin.GenericSigning.Types.v1.Types;

namespace quatevio.Plugin.GenericSigning.Types.v2.Types
{
    /// <summary>
    /// Information required for the signature creation process.
    /// </summary>
    public class SignInformation : v1.Types.SignInformation
    {
    }
}
