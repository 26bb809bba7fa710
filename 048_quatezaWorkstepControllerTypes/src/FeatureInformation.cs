using System.Xml;
using System.Xml.Linq;

namespace quateza.WorkstepController.Types
{
    /// <summary>
    /// One feature enabled on the server, named by its type. Subclasses add their own elements
    /// through AppendInnerElementsToDocument.
    /// </summary>
    public class FeatureInformation : ConfigElement
    {
        public const string XmlRoot = "FeatureInformation";
        private const string XmlAttrType = "type";

        public FeatureInformation(string type)
        {
            Type = type;
        }

        public FeatureInformation(XElement root)
        {
            Type = XmlUtils.GetAttributeValue(root, XmlAttrType, string.Empty);
        }

        public string Type { get; set; }

        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            writer.WriteStartElement(XmlRoot);
            writer.WriteAttributeString(XmlAttrType, Type);
            AppendInnerElementsToDocument(writer, outputDefinition);
            writer.WriteEndElement();
        }

        protected virtual void AppendInnerElementsToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
        }
    }
}
