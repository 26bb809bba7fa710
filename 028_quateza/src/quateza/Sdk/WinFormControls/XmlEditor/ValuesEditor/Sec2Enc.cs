/*
 * Marks a string property as a protected password field. An attribute value of exactly ##sec2##,
 * ignoring case and surrounding spaces, selects Sec2EncProvider. That provider generates a
 * Sec2TypeConverter subclass with a parameterless base call. The converter encrypts text entered
 * in the editor with SymmetricStringEncryption and decrypts the stored value for display.
 */
using System;
using System.Xml;
using System.ComponentModel;
using System.Globalization;
using quateza.Sdk.CryptoUtilities;

namespace quateza.Sdk.WinFormControls.XmlEditor.ValuesEditor
{
    public abstract class Sec2TypeConverter : AbstractStringConverter
    {
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            return SymmetricStringEncryption.EncryptSec2Password(value.ToString());
        }
        /// <summary>
        /// destinationType is not consulted. If decryption throws, the stored value is returned
        /// unchanged, so a value not in encrypted form is shown as it is.
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            object dstValue;
            string text = value.ToString();
            try
            {
                string decrypted = SymmetricStringEncryption.DecryptSec2Password(text);
                text = decrypted;
                dstValue = text;
            }
            catch
            {
                dstValue = value;
            }

            return dstValue;
        }
    }

    public class Sec2EncProvider : AbstractValuesProvider
    {
        protected override bool HasTypeConverter
        {
            get { return true; }
        }
        public override bool HasUIEditor
        {
            get { return false; }
        }
        public override Type TypeConverterType
        {
            get { return typeof(Sec2TypeConverter); }
        }
        public override Type UIEditorType
        {
            get { return null; }
        }
        public override string[] Usings
        {
            get { return new string[] { "System.IO" }; }
        }
        public override string[] Assemblies
        {
            get { return new string[0]; }
        }
        /// <summary>
        /// Not called, since HasUIEditor is false.
        /// </summary>
        protected override string GeneratorCode_EditorCtorParams(string varName, XmlAttribute attribute, XmlNode node)
        {
            return null;
        }
        /// <summary>
        /// Empty text makes the generated constructor read base().
        /// </summary>
        protected override string GeneratorCode_TypeConverterCtorParams(string varName, XmlAttribute attribute, XmlNode node)
        {
            return string.Empty;
        }
        public override bool Lookup(string varName, XmlAttribute attribute, XmlNode node)
        {
            return (attribute.Value.Trim().ToLower() == "##sec2##");
        }
    }

}
