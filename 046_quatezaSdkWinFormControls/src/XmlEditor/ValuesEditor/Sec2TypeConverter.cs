/*
 * Encrypts whatever the user types via EncryptSec2Password before it is stored, and shows any
 * non-empty stored value as a fixed mask so the grid never reveals the stored text.
 */
using System;
using Conv = System.ComponentModel;
using IsdkSts = quateza.Sdk.Crypto.Utilities.SymmetricStringEncryption;

namespace quateza.Sdk.WinFormControls.XmlEditor.ValuesEditor
{
  public abstract class Sec2TypeConverter : AbstractStringConverter
  {
    private static readonly String READABLE_PASSPHRASE = "****";

    public override Object ConvertFrom(Conv.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, Object value)
    {
      return IsdkSts.EncryptSec2Password(value.ToString());
    }

    /// <summary>
    /// destinationType is ignored and a string is returned either way: "****" for any non-empty
    /// value, an empty string otherwise.
    /// </summary>
    public override object ConvertTo(Conv.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, Object value, Type destinationType)
    {
      if (!String.IsNullOrEmpty(value.ToString()))
        return Sec2TypeConverter.READABLE_PASSPHRASE;
      return String.Empty;
    }
  }
}
