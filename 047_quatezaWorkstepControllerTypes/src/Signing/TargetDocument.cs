using System.Xml;
using System.Xml.Linq;

namespace quateza.WorkstepController.Types.Signing
{
    /// <summary>
    /// Specifies the documents targeted by the action.
    /// If it's missing, all documents in the envelope are targeted.
    /// </summary>
    public class TargetDocument : ConfigElement
    {
        internal const string XmlRoot = "TargetDocument";

        /// <summary>
        /// The document reference number of the document where this action is targeting.
        /// </summary>
        public int DocRefNumber { get; set; }

        /// <summary>
        /// If true action for this document is already completed.
        /// </summary>
        public bool Completed { get; set; }

        public TargetDocument() {}

        public TargetDocument(XElement root)
        {
            // Reading DocRefNumber requires that the element be present.
            DocRefNumber = WorkstepConfigurationParser.GetIntValue(root, "DocRefNumber");
            // A missing completed element reads as false.
            Completed = WorkstepConfigurationParser.GetBoolValue(root, "completed", false);
        }

        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("Specifies the documents targeted by the action. If not present, all documents in the envelope are targeted.");
            }
            writer.WriteStartElement(XmlRoot);

            // DocRefNumber is written even when it is 0, the default for an instance built with no
            // parameters.
            WriteElement(writer, outputDefinition.AddXmlComments, "DocRefNumber", DocRefNumber, "The document reference number of the document where this action is targeting.");
            WriteElement(writer, outputDefinition.AddXmlComments, "completed", Completed, "Specifies if action for this document is already completed.");

            writer.WriteEndElement();
        }
    }
}
