/*
 * Adds an id to the inherited FontSettings so predefined typewriter annotations can point at these
 * settings through a fontSettingsReference. Reading and writing reuse the FontSettings logic and
 * add only the id attribute.
 */
using System.Xml;
using System.Xml.Linq;

namespace quateza.WorkstepController.Types.Annotations
{
    public class ReferencedFontSettings : FontSettings
    {
        public string Id { get; set; }

        #region converter

        public ReferencedFontSettings()
        {
        }

        /// <summary>
        /// The base constructor reads the font values from root; this constructor adds only the id
        /// attribute.
        /// </summary>
        public ReferencedFontSettings(XElement root) : base(root)
        {
            Id = WorkstepConfigurationParser.GetAttributeValue(root, "id");
        }

        public static ReferencedFontSettings FromXElement(XElement root)
        {
            if (root == null)
                return null;
            return new ReferencedFontSettings(root);
        }


        #endregion

        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment(
                    "Font settings for predefined typewriter annotations. Font settings have to contain an id which can be referenced by the predefined typewriter annotation.");
                writer.WriteComment("Attribute 'id': the id which can be referenced by the predefined typewriter annotation.");
            }

            writer.WriteStartElement(XmlRoot);
            // The id goes before AppendInnerElements because attributes must precede any content
            // the base writes.
            writer.WriteAttributeString("id", Id);
            AppendInnerElements(writer, outputDefinition);
            writer.WriteEndElement();
        }
    }
}
