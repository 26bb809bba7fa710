/*
 * Parses with int.Parse under the current culture; null, non-numeric or out-of-range text throws.
 */
namespace quateza.Sdk.Utilities.Xml.ConfigWrapper.Converters
{
	public class IntConverter : AbstractConverter<int>
	{
		protected override int DoConversion(string value)
		{
			if (value == null)
			{
				throw new System.ArgumentNullException();
			}

			return int.Parse(value);
		}
	}
}
