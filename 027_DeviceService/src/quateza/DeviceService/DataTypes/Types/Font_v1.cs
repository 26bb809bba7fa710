/*
 * Serializable font description that turns its family name, size and bold and italic flags into a
 * System.Drawing Font. The parameterless CreateFont uses the stored Size, while the overload takes
 * any size and applies the same family and style rules.
 */
using System;
using System.Drawing;
using System.Runtime.Serialization;

namespace quateza.DeviceService.DataTypes.Types
{
    [DataContract]
    public sealed class Font_v1
    {
        [DataMember]
        public string Name
        {
            get;
            set;
        }

        [DataMember]
        public double Size
        {
            get;
            set;
        }

        [DataMember]
        public bool Bold
        {
            get;
            set;
        }

        [DataMember]
        public bool Italic
        {
            get;
            set;
        }

        public Font CreateFont(double optionalSize)
        {
            FontFamily fontFamily;
            try
            {
                fontFamily = new FontFamily(Name);
            }
            catch (Exception e)
            {
                // A family name that cannot be resolved is rethrown as a CodedException with the
                // original exception kept as the inner exception.
                throw new CodedException("51601258", $"Could not find font family called {Name}", e);
            }

            // Styles are OR-ed onto Regular, so Bold and Italic both set give FontStyle.Bold |
            // FontStyle.Italic.
            var fontStyle = FontStyle.Regular;
            if (Bold)
            {
                fontStyle |= FontStyle.Bold;
            }
            if (Italic)
            {
                fontStyle |= FontStyle.Italic;
            }
            // The size is clamped to at least 1 before the float cast, so 0 or 0.4 gives a 1-point
            // font while 12.5 stays 12.5.
            return new Font(fontFamily, (float)Math.Max(optionalSize, 1), fontStyle);
        }

        public Font CreateFont()
        {
            return this.CreateFont(Size);
        }
    }
}
