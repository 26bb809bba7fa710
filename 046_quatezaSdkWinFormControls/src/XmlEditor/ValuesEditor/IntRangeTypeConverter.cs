/*
 * Clamps a typed integer into a fixed inclusive range and stores the result as an
 * invariant-culture string; generated subclasses pass the two limits taken from a "min..max"
 * attribute value.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace quateza.Sdk.WinFormControls.XmlEditor.ValuesEditor
{
  public abstract class IntRangeTypeConverter : AbstractStringConverter
  {
    private Int32 min, max;

    /// <summary>
    /// The limits may arrive in either order and are swapped so Min is at most Max: (10, 1) gives
    /// Min 1, Max 10.
    /// </summary>
    public IntRangeTypeConverter(Int32 i1, Int32 i2)
    {
      if (i1 <= i2)
      {
        Min_init(i1);
        Max_init(i2);
      }
      else
      {
        Min_init(i2);
        Max_init(i1);
      }
    }

    public Int32 Min
    {
      get { return min; }
    }

    private void Min_init(Int32 value)
    {
      this.min = value;
    }

    public Int32 Max
    {
      get { return max; }
    }

    private void Max_init(Int32 value)
    {
      this.max = value;
    }

    /// <summary>
    /// With range 1..10, "15" becomes "10", "-3" becomes "1", and text that doesn't parse, or a
    /// null value, falls back to Min, "1".
    /// </summary>
    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
      Int32 v;
      try
      {
        v = Int32.Parse(value.ToString());
        if (v < Min)
          v = Min;
        if (v > Max)
          v = Max;
        return v.ToString(CultureInfo.InvariantCulture);
      }
      catch
      {
        return Min.ToString(CultureInfo.InvariantCulture);
      }
    }
  }
}
