/*
 * Authentication outcomes from 1: Success 1, Canceled 2, Inprogress 3; zero is unnamed.
 */
namespace quateza.WorkstepController.Types.Signing.GenericSigningPlugin.Types.Enums
{
	public enum AuthenticationStatus
	{
		Success = 1,
		Canceled,
		Inprogress
	}
}
