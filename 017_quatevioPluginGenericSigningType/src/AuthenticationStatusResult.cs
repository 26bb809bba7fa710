namespace quatevio.Plugin.GenericSigning.Types.v2.Types
{
    /// <summary>
    /// Class containing the result of the authentication status.
    /// </summary>
    public class AuthenticationStatusResult : v1.Types.AuthenticationStatusResult
    {
    }
}
