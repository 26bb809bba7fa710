/*
 * Holds a docRefNumber and a list of colorize definitions, and converts them from and to a
 * colorizeFormsConfiguration XML element. The XElement constructor creates the empty list before
 * ReadInnerElements runs, because that method appends to ColorizeFormsDefinitions rather than
 * replacing it. AppendToDocument opens the element, writes the attribute, then lets each
 * ColorizeFormsDefinition write itself in list order.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;

namespace quateza.WorkstepController.Types.FormFilling
{
    public class ColorizeFormsConfiguration : ConfigElementRoot
    {
        private List<ColorizeFormsDefinition> colorizeFormsDefinitions;
        private int docRefNumber;

        public ColorizeFormsConfiguration()
        {
            ColorizeFormsDefinitions = new List<ColorizeFormsDefinition>();
        }

        /// <summary>
        /// When root is null nothing is read here, so the list stays empty and DocRefNumber keeps
        /// its default of 0.
        /// </summary>
        public ColorizeFormsConfiguration(XElement root) : base(root)
        {
            ColorizeFormsDefinitions = new List<ColorizeFormsDefinition>();
            if (root != null)
            {
                ReadInnerElements(root);
            }
        }

        public List<ColorizeFormsDefinition> ColorizeFormsDefinitions
        {
            get => colorizeFormsDefinitions;
            set => colorizeFormsDefinitions = value;
        }

        public int DocRefNumber
        {
            get { return docRefNumber; }
            set { docRefNumber = value; }
        }

        /// <summary>
        /// Reads the docRefNumber attribute, then appends one definition per direct
        /// colorizeFormsDefinition child in document order; deeper descendants are not visited and
        /// entries already in the list are kept.
        /// </summary>
        protected void ReadInnerElements(XElement root)
        {
            if (root != null)
            {
                DocRefNumber = XmlUtils.GetAttributeIntValue(root, XmlAttributes.DocRefNumber);
                foreach (XElement colorizeFormsDefinitionDef in root.Elements(ColorizeFormsDefinition.XmlRoot))
                {
                    ColorizeFormsDefinitions.Add(ColorizeFormsDefinition.FromXElement(colorizeFormsDefinitionDef));
                }
            }
        }

        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            // The comment is written before the start tag, so it appears as a sibling in front of
            // colorizeFormsConfiguration, not inside it.
            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("Colorize Form Fields in the form of colorizeFormsDefinition");
            }
            writer.WriteStartElement("colorizeFormsConfiguration");
            AppendInnerElments(writer, outputDefinition);
            writer.WriteEndElement();
        }

        protected void AppendInnerElments(XmlWriter writer, OutputDefinition outputDefinition)
        {
            // The attribute has to come before any child definition, because XmlWriter accepts
            // attributes only while the start tag is still open.
            XmlUtils.WriteAttribute(writer, XmlAttributes.DocRefNumber, DocRefNumber);
            // A null list, which the public setter allows, yields an element that holds only the
            // attribute.
            if (ColorizeFormsDefinitions != null)
            {
                foreach (ColorizeFormsDefinition colDef in ColorizeFormsDefinitions)
                {
                    colDef.AppendToDocument(writer, outputDefinition);
                }
            }
        }
    }
}
