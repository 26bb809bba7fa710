/*
 * After trimming, "yes" in any case or "1" is true; anything else, null included, is false.
 */
namespace quateza.Sdk.Utilities.Xml.ConfigWrapper.Converters
{
	public class BoolConverter : AbstractConverter<bool>
	{
		protected override bool DoConversion(string value)
		{
			if (value == null)
			{
				value = string.Empty;
			}

			return value.Trim().ToLower() == "yes" || value.Trim() == "1";
		}
	}
}
