// Names this class uses but does not declare (they stood in a part of the class that is missing).
// A name also written as a plain string or XmlRoot constant beside its caller takes that name;
// an Xml-prefixed name otherwise drops the prefix and takes the letter case of the class's other
// Xml names; every other name is its member name, and an unknown root name is the class name.
using System.Xml;

namespace quateza.WorkstepController.Types
{
    public partial class WorkstepStatus
    {
        private const string AppliedSignaturesXmlRoot = "appliedSignatures";
        private const string AppliedAttachmentsXmlRoot = "appliedAttachments";
        private const string AppendedDocumentsXmlRoot = "appendedDocuments";
        private const string AppliedPictureAnnotationsXmlRoot = "appliedPictureAnnotations";
        private const string AppliedFreeHandAnnotationsXmlRoot = "appliedFreeHandAnnotations";
        private const string AppliedTextAnnotationsXmlRoot = "appliedTextAnnotations";
        private const string FilledFormGroupsXmlRoot = "filledFormGroups";
        private const string UnsignedFieldsXmlRoot = "unsignedFields";
        private const string FinishedXmlRoot = "finished";
        private const string RejectedXmlRoot = "rejected";
        private const string RejectAdditionalInformationXmlRoot = "rejectAdditionalInformation";
        private const string RejectMessageXmlRoot = "rejectMessage";
        private const string ErrorOnRedirectionXmlRoot = "errorOnRedirection";
        private const string TotalNumberOfSignatureXmlRoot = "totalNumberOfSignature";
        private const string AgreementAcceptedXmlRoot = "agreementAccepted";
        private const string AgreementDeclinedMessageXmlRoot = "agreementDeclinedMessage";
        private const string PolicyAndValidityChecksDisabledXmlRoot = "policyAndValidityChecksDisabled";
        private const string AudittrailEnabledXmlRoot = "audittrailEnabled";
        private const string DocumentIdsXmlRoot = "documentIds";
        private const string DocumentIdXmlRoot = "documentId";
        private const string IncludeRevocationInformationFailedRoot = "IncludeRevocationInformationFailedRoot";
        private const string IncludeRevocationInformationRoot = "IncludeRevocationInformationRoot";
        private const string SignaturesWithNegativeVerificationResultRoot = "SignaturesWithNegativeVerificationResultRoot";
        private const string SignaturesNotVerifiedRoot = "SignaturesNotVerifiedRoot";

        /// <summary>
        /// Writes what FromXElement reads, in the same order.
        /// </summary>
        protected virtual void AppendInnerElementsToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            XmlUtils.WriteElement(writer, AppliedSignaturesXmlRoot, AppliedSignatures);
            XmlUtils.WriteElement(writer, AppliedAttachmentsXmlRoot, AppliedAttachments);
            XmlUtils.WriteElement(writer, AppendedDocumentsXmlRoot, AppendedDocuments);
            XmlUtils.WriteElement(writer, AppliedPictureAnnotationsXmlRoot, AppliedPictureAnnotations);
            XmlUtils.WriteElement(writer, AppliedFreeHandAnnotationsXmlRoot, AppliedFreeHandAnnotations);
            XmlUtils.WriteElement(writer, AppliedTextAnnotationsXmlRoot, AppliedTextAnnotations);
            XmlUtils.WriteElement(writer, FilledFormGroupsXmlRoot, FilledFormGroups);
            XmlUtils.WriteElement(writer, UnsignedFieldsXmlRoot, UnsignedFields);
            XmlUtils.WriteElement(writer, FinishedXmlRoot, Finished);
            writer.WriteStartElement(RejectedXmlRoot);
            if (Rejected && RejectType != null)
            {
                writer.WriteAttributeString("rejectType", RejectType);
            }
            writer.WriteString(Rejected ? "1" : "0");
            writer.WriteEndElement();
            XmlUtils.WriteElement(writer, RejectAdditionalInformationXmlRoot, RejectAdditionalInformation);
            XmlUtils.WriteElement(writer, RejectMessageXmlRoot, RejectMessage);
            XmlUtils.WriteElement(writer, ErrorOnRedirectionXmlRoot, ErrorOnRedirection);
            XmlUtils.WriteElement(writer, TotalNumberOfSignatureXmlRoot, TotalNumberOfSignature);
            WorkstepModifications?.AppendToDocument(writer, outputDefinition);
            XmlUtils.WriteElement(writer, AgreementAcceptedXmlRoot, AgreementAccepted.ToString());
            XmlUtils.WriteElement(writer, AgreementDeclinedMessageXmlRoot, AgreementDeclinedMessage);
            XmlUtils.WriteElement(writer, PolicyAndValidityChecksDisabledXmlRoot, PolicyAndValidityChecksDisabled);
            XmlUtils.WriteElement(writer, AudittrailEnabledXmlRoot, IsAudittrailEnabled);
            writer.WriteStartElement(DocumentIdsXmlRoot);
            foreach (string documentId in DocumentIds ?? new System.Collections.Generic.List<string>())
            {
                XmlUtils.WriteElement(writer, DocumentIdXmlRoot, documentId);
            }
            writer.WriteEndElement();
            writer.WriteStartElement(IncludeRevocationInformationFailedRoot);
            foreach (string includeRevocationInformation in IncludeRevocationInformationFailed ?? new System.Collections.Generic.List<string>())
            {
                XmlUtils.WriteElement(writer, IncludeRevocationInformationRoot, includeRevocationInformation);
            }
            writer.WriteEndElement();
            writer.WriteStartElement(SignaturesWithNegativeVerificationResultRoot);
            SignaturesWithNegativeVerificationResult?.ForEach(signature => signature.AppendToDocument(writer, outputDefinition));
            writer.WriteEndElement();
            writer.WriteStartElement(SignaturesNotVerifiedRoot);
            SignaturesNotVerified?.ForEach(signature => signature.AppendToDocument(writer, outputDefinition));
            writer.WriteEndElement();
        }
    }
}
