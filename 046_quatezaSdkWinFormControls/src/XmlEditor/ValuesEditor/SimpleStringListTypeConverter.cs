/*
 * Offers a fixed list of strings as a drop-down in the property grid, built once from the array
 * that a generated subclass hands to the constructor.
 */
using System;
using System.ComponentModel;

namespace quateza.Sdk.WinFormControls.XmlEditor.ValuesEditor
{
  public abstract class SimpleStringListTypeConverter : AbstractStringConverter
  {
    private readonly StandardValuesCollection scValues;

    public SimpleStringListTypeConverter(String[] values)
    {
      scValues = new StandardValuesCollection(values);
    }

    public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
    {
      return true;
    }

    /// <summary>
    /// Exclusive means the grid allows only the listed values and no free typing.
    /// </summary>
    public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
    {
      return true;
    }

    public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
    {
      return scValues;
    }
  }
}
