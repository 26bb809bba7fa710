/*
 * Holds one workflow status string, read from the Status child of an element and written back as a
 * Status element; GetPushResultInformation builds on both directions.
 */
using System.Xml;
using System.Xml.Linq;

namespace quateza.WorkstepController.Types
{
    public class GetStatusInformation : ConfigElement
    {
        #region Constructors

        public GetStatusInformation(XElement root)
        {
            // A null root leaves Status null, as the parameterless constructor does.
            if (root == null) return;
            Status = XmlUtils.GetValue(root, "Status", string.Empty);
        }

        public GetStatusInformation()
        {
        }

        #endregion

        #region Properties

        public string Status { get; set; }

        #endregion

        #region Public Methods

        /// <summary>
        ///     Converts this object into an xml writer.
        /// </summary>
        /// <param name="writer">The xml writer this object is written to.</param>
        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            // A null, empty or whitespace-only status writes nothing, not even the comment, so the
            // Status element is simply absent from the output.
            if (!string.IsNullOrWhiteSpace(Status))
            {
                if (outputDefinition.AddXmlComments) writer.WriteComment("String denoting the workflow\'s status.");
                XmlUtils.WriteElement(writer, "Status", Status);
            }
        }
        #endregion
    }
}
