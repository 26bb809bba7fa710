/*
 * Holds a text colour as four integer channels plus a font name, a size, and bold and italic
 * flags, and maps them to and from an XML fontSettings element. Instances come from three places:
 * FromXElement, which reads the textColor child and the font values through
 * WorkstepConfigurationParser; the parameterless constructor; and the protected copy constructor
 * for subclasses. AppendToDocument writes the root element and hands its content to
 * AppendInnerElements, which a subclass can reuse under its own root name. Explanatory XML
 * comments are written only when the OutputDefinition asks for them.
 */
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Linq;

namespace quateza.WorkstepController.Types
{
    [DataContract(Namespace = NameSpace, Name = "FontSettings")]
    public class FontSettings : ConfigElement
    {
        public const string XmlRoot = "fontSettings";

        private const string XmlTextColor = "textColor";
        private const string XmlFontName = "fontName";
        private const string XmlFontSize = "fontSize";
        private const string XmlFontStyleBold = "fontStyleBold";
        private const string XmlFontStyleItalic = "fontStyleItalic";

        public const string XmlPenColorA = "A";
        public const string XmlPenColorR = "R";
        public const string XmlPenColorG = "G";
        public const string XmlPenColorB = "B";

        public int ColorA { get; set; }

        public int ColorR { get; set; }

        public int ColorG { get; set; }

        public int ColorB { get; set; }

        public float FontSize { get; set; }

        public string FontName { get; set; }

        public bool Bold { get; set; }

        public bool Italic { get; set; }

        protected FontSettings(XElement root)
        {
            // When textColor is absent, all four channels stay 0. Alpha is therefore 0 here,
            // unlike the parameterless constructor, which starts alpha at 255.
            var colorRoot = root.Element(XmlTextColor);
            if(colorRoot != null)
            {
                ColorA = WorkstepConfigurationParser.GetIntValue(colorRoot, XmlPenColorA);
                ColorR = WorkstepConfigurationParser.GetIntValue(colorRoot, XmlPenColorR);
                ColorG = WorkstepConfigurationParser.GetIntValue(colorRoot, XmlPenColorG);
                ColorB = WorkstepConfigurationParser.GetIntValue(colorRoot, XmlPenColorB);
            }

            FontSize = WorkstepConfigurationParser.GetFloatValue(root, XmlFontSize);
            FontName = WorkstepConfigurationParser.GetValue(root, XmlFontName);
            Bold = WorkstepConfigurationParser.GetBoolValue(root, XmlFontStyleBold);
            Italic = WorkstepConfigurationParser.GetBoolValue(root, XmlFontStyleItalic);
        }

        public FontSettings()
        {
            // Only alpha is preset. R, G and B stay 0, FontName stays null and FontSize stays 0,
            // which the written XML comment describes as auto size.
            ColorA = 255;
        }

        /// <summary>
        /// Copies every property from other. A null other leaves every value at its type default,
        /// including alpha 0, because this constructor does not run the parameterless one.
        /// </summary>
        protected FontSettings(FontSettings other)
        {
            if (other != null)
            {
                ColorA = other.ColorA;
                ColorR = other.ColorR;
                ColorG = other.ColorG;
                ColorB = other.ColorB;

                FontSize = other.FontSize;
                FontName = other.FontName;
                Bold = other.Bold;
                Italic = other.Italic;
            }
        }

        public static FontSettings FromXElement(XElement root)
        {
            // A missing element yields null rather than a default instance, so callers must handle
            // an absent fontSettings block themselves.
            if (root == null)
            {
                return null;
            }
            return new FontSettings(root);
        }

        /// <summary>
        /// Writes the content without an enclosing element, so AppendToDocument or a subclass
        /// supplies the wrapper. textColor is always written with all four channels, even when the
        /// source XML had none, so a round trip turns an absent colour into explicit zeros.
        /// </summary>
        protected void AppendInnerElements(XmlWriter writer, OutputDefinition outputDefinition)
        {
            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("The text color in alpha, red, green, blue");
            }
            writer.WriteStartElement(XmlTextColor);
            WorkstepConfigurationParser.WriteElement(writer, XmlPenColorA, ColorA);
            WorkstepConfigurationParser.WriteElement(writer, XmlPenColorR, ColorR);
            WorkstepConfigurationParser.WriteElement(writer, XmlPenColorG, ColorG);
            WorkstepConfigurationParser.WriteElement(writer, XmlPenColorB, ColorB);
            writer.WriteEndElement();

            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("The font name. This font has to be installed on the server with this name, otherwise it is not found");
            }
            WorkstepConfigurationParser.WriteElement(writer, XmlFontName, FontName);

            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("The font size in points. FontSize 0 means auto size.");
            }
            WorkstepConfigurationParser.WriteElement(writer, XmlFontSize, FontSize);

            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("Is the font bold or not. Possible Values: '1' font is bold, '0' normal font");
            }
            WorkstepConfigurationParser.WriteElement(writer, XmlFontStyleBold, Bold);

            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("Is the font italic or not. Possible Values: '1' font is italic, '0' normal font");
            }
            WorkstepConfigurationParser.WriteElement(writer, XmlFontStyleItalic, Italic);
        }

        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("The font settings for a typewriter annotation");
            }
            writer.WriteStartElement(XmlRoot);
            AppendInnerElements(writer, outputDefinition);
            writer.WriteEndElement();
        }
    }
}
