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

			// Parsing uses the invariant culture, so the decimal separator does not depend on the machine's
			// settings.
			return double.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
		}
	}
}
