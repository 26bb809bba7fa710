namespace Org.BouncyCastle.Utilities.IO.Pem
{
	/// <summary>
	/// Turns a raw PemObject into a typed result; callers must check the returned type.
	/// </summary>
	public interface PemObjectParser
	{
		/// <returns>An <c>object</c> (possibly a <c>PemObject</c> or an <c>AsymmetricKeyParameter</c> or ...).</returns>
		object ParseObject(PemObject obj);
	}
}
