/*
 * Holds one predefined typewriter annotation with its position, default text, extra key/value data
 * and an optional font settings reference, and maps it to and from a typewriterAnnotation element.
 * The XML constructor first lets TypewriterAnnotationBase read document number, page, alignment
 * and time. It then reads this type's own attributes and child elements, and FromXElement is the
 * public way to reach it. AppendToDocument writes the same pieces back in a fixed order:
 * attributes, the base elements, Position, AdditionalInformation entries, DefaultText and finally
 * the font settings reference.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;

namespace quateza.WorkstepController.Types.Annotations
{
    public class PredefinedTypewriterAnnotationConfiguration : TypewriterAnnotationBase
    {
        private const string XmlElemDefaultText = "DefaultText";
        private const string XmlAttrTextFormat = "textFormat";

        public string Id { get; set; }
        public string DefaultText { get; set; }
        public string TextType { get; set; }
        public string TextFormat { get; set; }
        public bool PositionEditable { get; set; }
        public bool TextEditable { get; set; }
        public Dictionary<string, string> AdditionalInformation { get; set; }
        public FontSettingsReference FontSettingsReference { get; set; }
        public bool Completed { get; set; }

        #region converter

        /// <summary>
        /// A new instance starts with an empty AdditionalInformation dictionary and TextEditable
        /// set to true, which matches the default the XML constructor uses when the editable
        /// attribute of DefaultText is missing.
        /// </summary>
        public PredefinedTypewriterAnnotationConfiguration()
        {
            AdditionalInformation = new Dictionary<string, string>();
            TextEditable = true;
        }

        /// <summary>
        /// Private, so FromXElement, which turns a null root into null, is the only way in; root is
        /// dereferenced directly here.
        /// </summary>
        private PredefinedTypewriterAnnotationConfiguration(XElement root) : base(root)
        {
            AdditionalInformation = new Dictionary<string, string>();
            Id = WorkstepConfigurationParser.GetAttributeValue(root, "id");

            var additionalInformationNodes = root.Elements("AdditionalInformation");
            // Each AdditionalInformation element becomes one entry keyed by its id attribute, with
            // the element text as the value; Dictionary.Add throws ArgumentException when two
            // elements carry the same id.
            foreach (var additionalInformation in additionalInformationNodes)
                AdditionalInformation.Add(WorkstepConfigurationParser.GetAttributeValue(additionalInformation, "id"), additionalInformation.Value);

            Completed = WorkstepConfigurationParser.GetAttributeBoolValue(root, "completed", false);

            // positionX, positionY and editable all come from the Position child rather than from
            // root, mirroring the Position element that AppendToDocument writes.
            var positionNode = WorkstepConfigurationParser.GetNode(root, "Position");
            PositionX = WorkstepConfigurationParser.GetAttributeFloatValue(positionNode, "positionX", null);
            PositionY = WorkstepConfigurationParser.GetAttributeFloatValue(positionNode, "positionY", null);
            PositionEditable = WorkstepConfigurationParser.GetAttributeBoolValue(positionNode, "editable", null);

            // The DefaultText child supplies the text itself along with its type, textFormat and
            // editable attributes; editable falls back to true.
            var defaultTextNode = WorkstepConfigurationParser.GetNode(root, XmlElemDefaultText);
            DefaultText = defaultTextNode.Value;
            TextType = WorkstepConfigurationParser.GetAttributeValue(defaultTextNode, "type", null);
            TextFormat = WorkstepConfigurationParser.GetAttributeValue(defaultTextNode, XmlAttrTextFormat, null);
            TextEditable = WorkstepConfigurationParser.GetAttributeBoolValue(defaultTextNode, "editable", true);

            FontSettingsReference = FontSettingsReference.FromXElement(WorkstepConfigurationParser.GetNode(root, "fontSettingsReference"));
        }

        public static PredefinedTypewriterAnnotationConfiguration FromXElement(XElement root)
        {
            if (root != null)
                return new PredefinedTypewriterAnnotationConfiguration(root);

            return null;
        }

        #endregion

        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("A single predefined typewriter annotation");
                writer.WriteComment("Attribute 'id': The id of the predefined text annotation. This id has to be referenced in the tasks section.");
            }

            // id and completed are written before AppendInnerElements because XmlWriter accepts
            // attributes on an open element only before any of its child content.
            writer.WriteStartElement(XmlRoot);
            writer.WriteAttributeString("id", Id);
            // XmlConvert.ToString writes the bool as lowercase true or false.
            writer.WriteAttributeString("completed", XmlConvert.ToString(Completed));
            AppendInnerElements(writer, outputDefinition);

            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("The position of the predefined text annotation in lower left points.");
                writer.WriteComment("Attribute 'positionX': The x position in lower left points.");
                writer.WriteComment("Attribute 'positionY': The y position in lower left points.");
                writer.WriteComment("Attribute 'editable': Defines if the position can be edited by the client.");
            }

            writer.WriteStartElement("Position");
            WorkstepConfigurationParser.WriteAttribute(writer, "positionX", PositionX);
            WorkstepConfigurationParser.WriteAttribute(writer, "positionY", PositionY);
            WorkstepConfigurationParser.WriteAttribute(writer, "editable", PositionEditable);
            writer.WriteEndElement();

            // When the dictionary is null or empty, no AdditionalInformation elements are written
            // and their explanatory comment is skipped too.
            if (AdditionalInformation != null && AdditionalInformation.Count > 0)
            {
                if (outputDefinition.AddXmlComments)
                    writer.WriteComment("Additional information for the predefined Typewriter Annotation e.g. UTC time offset for localizing a specific time");

                foreach (var information in AdditionalInformation)
                {
                    writer.WriteStartElement("AdditionalInformation");
                    writer.WriteAttributeString("id", information.Key);
                    writer.WriteValue(information.Value);
                    writer.WriteEndElement();
                }
            }

            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("Default text shown by the client. Empty if no default text should be displayed.");
                writer.WriteComment("Attribute 'type': The type of the predefined text annotation. If the client is familiar with the type it can display predefined values.");
                writer.WriteComment("Attribute 'textFormat': The format of the text. For example if the text should be a date, the date format can be specified. The client can than format the text accordingly.");
                writer.WriteComment("Attribute 'editable': Specifies if the text can be changed by the user, or if it should be autofilled by the client without user interaction.");
            }

            writer.WriteStartElement(XmlElemDefaultText);
            writer.WriteAttributeString("type", TextType);
            writer.WriteAttributeString(XmlAttrTextFormat, TextFormat);
            WorkstepConfigurationParser.WriteAttribute(writer, "editable", TextEditable);
            // Null, empty or whitespace-only text leaves DefaultText as an empty element; for
            // example, a text of three spaces is not written, and reading the result back yields
            // an empty string.
            if (!string.IsNullOrWhiteSpace(DefaultText))
                writer.WriteValue(DefaultText);
            writer.WriteEndElement();

            // The reference is optional: with none set, no fontSettingsReference element is
            // written, and on reading FromXElement gives null for a null node.
            FontSettingsReference?.AppendToDocument(writer, outputDefinition);

            writer.WriteEndElement();
        }
    }
}
