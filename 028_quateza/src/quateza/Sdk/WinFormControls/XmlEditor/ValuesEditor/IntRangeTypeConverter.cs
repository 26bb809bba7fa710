/*
 * Clamps a string property to an integer range written in the XML attribute as min..max.
 * IntRangeValuesProvider recognises such values, and its generated converter subclass passes the
 * two bounds to IntRangeTypeConverter. That converter's ConvertFrom parses each entered value and
 * forces it into the range.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Xml;

namespace quateza.Sdk.WinFormControls.XmlEditor.ValuesEditor
{
    public abstract class IntRangeTypeConverter : AbstractStringConverter
    {
        int min;
        int max;
        /// <summary>
        /// Bounds may arrive in either order and are swapped so Min is at most Max; e.g. (10, 1)
        /// gives Min 1 and Max 10.
        /// </summary>
        public IntRangeTypeConverter(int i1, int i2)
        {
            if (i1 > i2)
            {
                this.Min = i2;
                this.Max = i1;
            }
            else
            {
                this.Min = i1;
                this.Max = i2;
            }
        }

        public int Min
        {
            get { return this.min; }
            private set { this.min = value; }
        }
        public int Max
        {
            get { return this.max; }
            private set { this.max = value; }
        }

        /// <summary>
        /// The result stays a string formatted with the invariant culture. With range 1..10, 42
        /// becomes 10 and -5 becomes 1. Any value that fails to parse, including null or a number
        /// beyond int, becomes Min.
        /// </summary>
        public override object ConvertFrom(System.ComponentModel.ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            int i;
            try
            {
                i = int.Parse(value.ToString());
                if (i < this.Min) i = this.Min;
                if (i > this.Max) i = this.Max;
                return i.ToString(CultureInfo.InvariantCulture);
            }
            catch
            {
                return (this.Min.ToString(CultureInfo.InvariantCulture));
            }
        }
    }

    public class IntRangeValuesProvider : AbstractValuesProvider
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
            get { return typeof(IntRangeTypeConverter); }
        }

        /// <summary>
        /// Succeeds only when the text splits on .. into exactly two parts that both parse as int
        /// after trimming: " -3 .. 7 " gives -3 and 7, while 1..2..3 or a..b fail. A reversed pair
        /// such as 5..1 still succeeds, because the converter constructor sorts it.
        /// </summary>
        private bool ExtractMinMax(string input, ref int i1, ref int i2)
        {
            string[] res = input.Split(new string[] { ".." }, StringSplitOptions.None);
            if (res.Length != 2)
                return false;

            // After a parse failure an output may already be set, so callers use them only when
            // the method returns true.
            i1 = 0;
            i2 = 0;
            try
            {
                i1 = int.Parse(res[0].Trim());
                i2 = int.Parse(res[1].Trim());
            }
            catch
            {
                return false;
            }

            return true;
        }


        public override bool Lookup(string varName, XmlAttribute attribute, XmlNode node)
        {
            int i1 = 0;
            int i2 = 0;
            return ExtractMinMax(attribute.Value, ref i1, ref i2);
        }

        protected override string GeneratorCode_EditorCtorParams(string varName, XmlAttribute attribute, XmlNode node)
        {
            return String.Empty;
        }
        protected override string GeneratorCode_TypeConverterCtorParams(string varName, XmlAttribute attribute, XmlNode node)
        {
            int min = 0;
            int max = 0;
            // The return value is ignored here because this provider is chosen only after Lookup
            // accepted the same value; e.g. 1..10 produces 1, 10, and text that fails the split
            // leaves both at 0.
            this.ExtractMinMax(attribute.Value, ref min, ref max);

            return min.ToString() + ", " + max.ToString();
        }
    }



}
