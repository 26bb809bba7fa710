/*
 * Produces a PemObject each time Generate is called.
 */
namespace Org.BouncyCastle.Utilities.IO.Pem
{
	public interface PemObjectGenerator
	{
		PemObject Generate();
	}
}
