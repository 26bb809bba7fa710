using System.Xml;
using System.Xml.Linq;

namespace quateza.WorkstepController.Types
{
    /// <summary>
    /// Size of the signatures of an ad-hoc workstep.
    /// </summary>
    public class SigTemplate : ConfigElement
    {
        public const string XmlRoot = "SigTemplate";
        private const string XmlWidth = "Width";
        private const string XmlHeight = "Height";

        public float Width { get; set; }
        public float Height { get; set; }

        public static SigTemplate FromXElement(XElement root)
        {
            if (root == null)
            {
                return null;
            }
            return new SigTemplate
            {
                Width = XmlUtils.GetFloatValue(root, XmlWidth, null),
                Height = XmlUtils.GetFloatValue(root, XmlHeight, null)
            };
        }

        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            writer.WriteStartElement(XmlRoot);
            WriteElement(writer, outputDefinition.AddXmlComments, XmlWidth, Width, "Width of the signatures");
            WriteElement(writer, outputDefinition.AddXmlComments, XmlHeight, Height, "Height of the signatures");
            writer.WriteEndElement();
        }
    }
}
