/*
 * Values run 0 to 3, each a tenfold finer step from seconds down to milliseconds.
 */
namespace Org.BouncyCastle.Tsp
{
    /// <summary>Timestamp granularity indication.</summary>
	public enum Resolution
	{
		R_SECONDS = 0,
		R_TENTHS_OF_SECONDS,
		R_HUNDREDTHS_OF_SECONDS,
		R_MILLISECONDS
	}
}
