/*
 * Declares a single contract for reloading cached data.
 */
namespace quateza.Sdk.Certificate
{
	public interface ICache
	{
		void Reload();
	}
}
