namespace quateza.Sdk.Utilities.Xml.ConfigWrapper.Converters
{
	public class DoubleConverter : AbstractConverter<double>
	{
		protected override double DoConversion(string value)
		{
			if (value == null)
			{
				throw new System.ArgumentNullException();
			}

			// Parsing uses the current culture, so the decimal separator depends on the machine's
			// settings.
			return double.Parse(value);
		}
	}
}
