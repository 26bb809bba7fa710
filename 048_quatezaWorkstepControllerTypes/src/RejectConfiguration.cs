using System;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using quateza.WorkstepController.Types.Exceptions;
using quateza.WorkstepController.Types.Log;
using Quatevio.Ssp.Common.QuatevioException;
using Quatevio.Ssp.Common.Log;
using Quatevio.Sdk.Log4Net;
using quateza.Sdk.Logging;

namespace quateza.WorkstepController.Types
{
    /// <summary>
    /// rejection of a document
    /// </summary>
    public partial class RejectConfiguration : ConfigElementRoot
    {
        #region xml config names

        /// <summary>
        /// xml node name for a rejection
        /// </summary>
        public static string XmlRoot = "RejectConfiguration";

        /// <summary>
        /// xml node name for the rejection messgae
        /// </summary>
        public static string XmlRejectMessage = "RejectionMessage";

        /// <summary>
        /// Value defines whether a rejection reverts the process VariableItemList to the state of the process before after
        /// the workstep was startet
        /// </summary>
        public static string XmlUndoAllChanges = "UndoAllChanges";

        #endregion

        #region constructors
        public RejectConfiguration()
        {
            // New instances default to undoing changes, while a missing UndoAllChanges element in
            // XML is passed to GetBoolValue with no default.
            UndoAllChanges = true;
            Type = Enums.RejectType.None;
        }

        private RejectConfiguration(XElement root) : base(root)
        {
            RejectMessage = XmlUtils.GetValue(root, XmlRejectMessage);
            AdditionalInformation = XmlUtils.GetValue(root, XmlAdditionalInformation);
            UndoAllChanges = XmlUtils.GetBoolValue(root, XmlUndoAllChanges);
            
            // Type stays None when the reason is missing, blank or not a valid enum name, so
            // unknown reasons never throw.
            Type = Enums.RejectType.None;

            var rejectReason = XmlUtils.GetValue(root, XmlRejectReason);
            if (string.IsNullOrWhiteSpace(rejectReason))
            {
                return;
            }

            // The reason name is matched ignoring case.
            if (Enum.TryParse(rejectReason, true, out Enums.RejectType type))
            {
                Type = type;
            }
        }
        #endregion

        #region class properties

        /// <summary>
        /// Message for rejection.
        /// </summary>
        public string RejectMessage { get; set; }

        /// <summary>
        /// Further info for rejection.
        /// </summary>
        public string AdditionalInformation { get; set; }

        /// <summary>
        /// Defines whether a rejection reverts the process VariableItemList to the state of the process before after
        ///  the workstep was startet
        /// </summary>
        public bool UndoAllChanges { get; set; }

        /// <summary>
        /// the type of rejection
        /// </summary>
        public Enums.RejectType Type { get; set; }

        #endregion

        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            if (outputDefinition.AddXmlComments)
                writer.WriteComment("Rejecte config");

            writer.WriteStartElement(XmlRoot);

            if (outputDefinition.AddXmlComments)
                writer.WriteComment("The rejection message for the signing status.");

            XmlUtils.WriteElement(writer, XmlRejectMessage, RejectMessage);

            if (outputDefinition.AddXmlComments)
            {
                // The comment lists every RejectType name, so it stays in step with the enum.
                var reasons = Enum.GetNames(typeof(Enums.RejectType))
                    .Select(x => $"\"{x}\"");

                writer.WriteComment($"The reason for the rejection can only be {string.Join(", ", reasons)}");
            }

            // The reason is always written, as None when no type is set.
            XmlUtils.WriteElement(writer, XmlRejectReason, Type.ToString());

            // AdditionalInformation is left out when blank, while RejectMessage is always written.
            if (!string.IsNullOrWhiteSpace(AdditionalInformation))
            {
                if (outputDefinition.AddXmlComments)
                    writer.WriteComment("Further info for the REJECTED signing status.");

                XmlUtils.WriteElement(writer, XmlAdditionalInformation, AdditionalInformation);
            }

            if (outputDefinition.AddXmlComments)
                writer.WriteComment("Value defines whether the VariableItemList is reverted to the state before the workstep was started.");

            XmlUtils.WriteElement(writer, XmlUndoAllChanges, UndoAllChanges);

            writer.WriteEndElement();
        }

        #region static factories

        #region FromXElement
        public static RejectConfiguration FromXElement(XElement root)
        {
            if (root == null)
            {
                return null;
            }

            return new RejectConfiguration(root);
        }
        #endregion

        #endregion
    }

}
