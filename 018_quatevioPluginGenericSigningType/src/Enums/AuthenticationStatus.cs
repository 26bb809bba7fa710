/*
 * Gives three authentication states with fixed numbers from one; a default zero matches no member.
 */
namespace quatevio.Plugin.GenericSigning.Types.v3.Types.Enums
{
    public enum AuthenticationStatus
    {
        Success = 1,
        Canceled = 2,
        Inprogress = 3
    }
}
