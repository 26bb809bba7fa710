/*
 * Carries the basic data of an annotation in a PDF file by reusing PositionedElement for both
 * reading and writing. It adds only its own AnnotationInformation wrapper element around the
 * inherited content.
 */
using System.Xml;
using System.Xml.Linq;

namespace quateza.WorkstepController.Types.Annotations
{
    public class AnnotationInformation : PositionedElement
    {
        public const string XmlRoot = "AnnotationInformation";

        public AnnotationInformation()
        {
        }

        protected AnnotationInformation(XElement root) : base(root)
        {
        }

        public static AnnotationInformation FromXElement(XElement root)
        {
            if (root == null)
                return null;

            var retval = new AnnotationInformation(root);
            return retval;
        }

        /// <summary>
        /// Writes the inherited position content by calling the base AppendToDocument, so it lands
        /// inside the AnnotationInformation element opened by the caller.
        /// </summary>
        protected void AppendInnerElements(XmlWriter writer, OutputDefinition outputDefinition)
        {
            base.AppendToDocument(writer, outputDefinition);
        }

        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            if (outputDefinition.AddXmlComments)
                writer.WriteComment("Basic information about an annotation in a pdf file");

            AppendComments(writer, outputDefinition.AddXmlComments);
            // Comments are written before the start tag so they sit outside the element, while the
            // inner content goes between the start and end tags.
            writer.WriteStartElement(XmlRoot);
            AppendInnerElements(writer, outputDefinition);
            writer.WriteEndElement();
        }
    }
}
