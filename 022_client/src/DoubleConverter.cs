using System;
using quateza.Sdk.Utilities.Xml.ConfigWrapper.Converters;
using quateza.client.Classes.Utils;
#if !_SIGScanz_
using quateza.client.BioServerBiometric;
#endif

public sealed class DoubleConverter : AbstractConverter<Double>
{
   public DoubleConverter()
      : base()
   {
   }

   protected override Double DoConversion(String sValue)
   {
      if (sValue == null)
      {
         throw new ArgumentNullException();
      }

      return Conversions.StringToDouble(sValue);
   }
}
