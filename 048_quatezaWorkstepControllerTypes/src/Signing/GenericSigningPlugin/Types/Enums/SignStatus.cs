/*
 * Signing results from 1: CallSignAgain 1, Finished 2, Canceled 3; zero is unnamed.
 */
namespace quateza.WorkstepController.Types.Signing.GenericSigningPlugin.Types.Enums
{
	public enum SignStatus
	{
		CallSignAgain = 1,
		Finished,
		Canceled
	}
}
