/*
 * Supplies the fields every typewriter annotation shares: document reference number, page, text
 * alignment and an optional UTC time. It reads them from child elements and writes them back as
 * child elements. Subclasses call the XML constructor and AppendInnerElements inside their own
 * element.
 */
using System;
using System.Xml;
using System.Xml.Linq;

namespace quateza.WorkstepController.Types.Annotations
{
    public abstract class TypewriterAnnotationBase : ConfigElement
    {
        public const string XmlRoot   = "typewriterAnnotation";
        private const string XmlTextAlign = "textAlign";
        private const string XmlPageNumber = "pageNumber";

        public int DocRefNumber { get; set; }
        public int PageNumber { get; set; }
        public float PositionX { get; set; }
        public float PositionY { get; set; }
        public Aligns Align { get; set; }
        public DateTime? LocalTimeInUtc { get; set; }

        /// <summary>
        /// DocRefNumber defaults to 1 both here and in the XML constructor when that element is
        /// missing, so the two paths agree.
        /// </summary>
        public TypewriterAnnotationBase()
        {
            DocRefNumber = 1;
        }

        protected TypewriterAnnotationBase(XElement root)
        {
            // A null root leaves every property at its type default, with DocRefNumber 0, because
            // the parameterless constructor is not chained.
            if (root != null)
            {
                DocRefNumber = WorkstepConfigurationParser.GetIntValue(root, "DocRefNumber", 1);
                PageNumber = WorkstepConfigurationParser.GetIntValue(root, XmlPageNumber, null);
                Align = (Aligns)WorkstepConfigurationParser.EnumParse(typeof(Aligns), WorkstepConfigurationParser.GetValue(root, XmlTextAlign, false), true);
                var localTimeInUtc = WorkstepConfigurationParser.GetValue(root, "localTimeInUtc", null);
                if (!string.IsNullOrEmpty(localTimeInUtc))
                {
                    // The value is parsed with XmlDateTimeSerializationMode.Utc, so a time given
                    // with an offset is converted to UTC; an empty or missing element leaves
                    // LocalTimeInUtc null.
                    LocalTimeInUtc = XmlConvert.ToDateTime(localTimeInUtc, XmlDateTimeSerializationMode.Utc);
                }
            }
        }

        protected void AppendInnerElements(XmlWriter writer, OutputDefinition outputDefinition)
        {
            WriteElement(writer, outputDefinition.AddXmlComments, "DocRefNumber", DocRefNumber, "The DocRefNumber of the document the annotation is on");
            WriteElement(writer, outputDefinition.AddXmlComments, XmlPageNumber, PageNumber, "The page number the annotation is on");
            // Enum.GetName writes the member name, such as Center, which the reader turns back
            // into the enum.
            WriteElement(writer, outputDefinition.AddXmlComments, XmlTextAlign, System.Enum.GetName(typeof(Aligns), Align), "The typewriter annotation text");
            if (LocalTimeInUtc.HasValue)
            {
                WriteElement(writer, outputDefinition.AddXmlComments, "localTimeInUtc", LocalTimeInUtc.Value, "Optional tag localTimeInUtc: specify the time the annotation was created if not the local time of the server should be used. Format: yyyy-MM-ddTHH:mm:ss.ffffZ");
            }
        }

        /// <summary>
        /// Left is member 0, so a new annotation is left-aligned until Align is set.
        /// </summary>
        public enum Aligns
        {
            Left,
            Right,
            Center
        }
    }
}
