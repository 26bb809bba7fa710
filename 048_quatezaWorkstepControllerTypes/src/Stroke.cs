using System.Xml;
using System.Xml.Linq;

namespace quateza.WorkstepController.Types
{
    /// <summary>
    /// One stroke of a freehand annotation. Its content is kept as read and written back
    /// unchanged.
    /// </summary>
    public class Stroke : ConfigElement
    {
        public const string XmlRoot = "Stroke";

        private XElement _element;

        public static Stroke FromXElement(XElement root)
        {
            return root == null ? null : new Stroke { _element = root };
        }

        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            (_element ?? new XElement(XmlRoot)).WriteTo(writer);
        }
    }
}
