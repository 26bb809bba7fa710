/*
 * Hash algorithm choices numbered 1 to 3, leaving the default zero unnamed.
 */
namespace quateza.WorkstepController.Types.Signing.GenericSigningPlugin.Types.Enums
{
	public enum HashAlgorithms
	{
		Sha1 = 1,
		Sha256,
		Sha512
	}
}
