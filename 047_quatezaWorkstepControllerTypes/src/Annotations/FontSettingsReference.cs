/*
 * Represents one fontSettingsReference element that points by id to a font settings entry and
 * flags whether the client may edit it. AppendToDocument and FromXElement map the Id and Editable
 * properties to and from the same two attributes.
 */
using System.Xml;
using System.Xml.Linq;

namespace quateza.WorkstepController.Types.Annotations
{
    public class FontSettingsReference : ConfigElement
    {
        public const string XmlRoot      = "fontSettingsReference";
        private const string XmlAttrId = "id";

        public string Id { get; set; }
        public bool Editable { get; set; }

        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("Reference to a 'fontSettings' defined in 'TypewriterAnnotationTaskInfo'.");
                writer.WriteComment("Attribute 'id': The id of the 'fontSettings' to use.");
                writer.WriteComment("Attribute 'editable': Defines if the 'fontSettings' can be edited by the client.");
            }

            writer.WriteStartElement(XmlRoot);
            writer.WriteAttributeString(XmlAttrId, Id);
            WorkstepConfigurationParser.WriteAttribute(writer, "editable", Editable);
            writer.WriteEndElement();
        }

        #region converter

        /// <summary>
        /// Returns null for a null root, so callers can pass the result of a node lookup straight
        /// in and get no reference when that lookup yields null.
        /// </summary>
        public static FontSettingsReference FromXElement(XElement root)
        {
            if (root == null)
                return null;

            // Editable is read with null as the parser default, so
            // WorkstepConfigurationParser.GetAttributeBoolValue decides how a missing editable
            // attribute resolves.
            return new FontSettingsReference
            {
                Id = WorkstepConfigurationParser.GetAttributeValue(root, XmlAttrId),
                Editable = WorkstepConfigurationParser.GetAttributeBoolValue(root, "editable", null)
            };
        }

        #endregion
    }
}
