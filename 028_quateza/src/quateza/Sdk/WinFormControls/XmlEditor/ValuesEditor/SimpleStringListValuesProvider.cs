/*
 * Restricts a string property to a fixed list of choices shown as a drop-down.
 * SimpleStringListValuesProvider accepts every attribute, which suits it to the fallback slot of
 * ValuesProviderList. Its generated converter subclass hands the list to
 * SimpleStringListTypeConverter.
 */
using System;
using System.ComponentModel;
using System.Xml;

namespace quateza.Sdk.WinFormControls.XmlEditor.ValuesEditor
{
    public abstract class SimpleStringListTypeConverter : AbstractStringConverter
    {
        readonly TypeConverter.StandardValuesCollection sVC;

        /// <summary>
        /// The array is wrapped once, and every GetStandardValues call returns that same
        /// collection.
        /// </summary>
        public SimpleStringListTypeConverter(string[] values)
        {
            this.sVC = new TypeConverter.StandardValuesCollection(values);
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        /// <summary>
        /// Returning true here limits the grid to the listed values instead of also allowing free
        /// text.
        /// </summary>
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return true;
        }

        public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return this.sVC;
        }
    }

    public partial class SimpleStringListValuesProvider : AbstractValuesProvider
    {
        public override string[] Usings
        {
            get { return new string[] { "System.IO" }; }
        }
        public override string[] Assemblies
        {
            get { return new string[0]; }
        }
        public override Type UIEditorType
        {
            get { return null; }
        }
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
            get { return typeof(SimpleStringListTypeConverter); }
        }

        /// <summary>
        /// Always true, so in the body of a provider list it would take every attribute that
        /// reaches it.
        /// </summary>
        public override bool Lookup(string varName, XmlAttribute attribute, XmlNode node)
        {
            return true;
        }
        protected override string GeneratorCode_EditorCtorParams(string varName, XmlAttribute attribute, XmlNode node)
        {
            return string.Empty;
        }
    }



}
