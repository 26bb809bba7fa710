/*
 * Supplies a password as a character array whenever GetPassword is called.
 */
namespace Org.BouncyCastle.OpenSsl
{
	public interface IPasswordFinder
	{
		char[] GetPassword();
	}
}
