/*
 * Holds the set of actions allowed on a workstep in its current state, one boolean per action, and
 * maps them to an element with one child per flag. AppendToDocument writes nothing for manager
 * output and otherwise writes every flag in a fixed order, each with an optional comment.
 * FromXElement reads each flag by name, and anything not read as true ends up false. The exception
 * is the stamp flag, whose fallback is the sign flag.
 */
using System;
using System.Xml;
using System.Xml.Linq;

namespace quateza.WorkstepController.Types
{
    public class CurrentPossibleActions : ConfigElement
    {
        public bool AddAdhocAttachment { get; set; }
        public bool AppendAdhocDocument { get; set; }
        public bool AddFreeHandAnnotation { get; set; }
        public bool AddTextAnnotations { get; set; }
        public bool AddAndSignField { get; set; }
        public bool AddAndStampField { get; set; }
        public bool RejectWorkstep { get; set; }
        public bool RejectWorkstepDelegation { get; set; }
        public bool FinishDocument { get; set; }
        public bool UndoLastAction { get; set; }
        public bool AddPictureAnnotation { get; set; }
        public bool RotatePages { get; set; }



        #region Xml creation
        public const String XmlRoot = "CurrentPossibleActions";
        /// <summary>
        /// Two element names differ from their properties: AddAdhocAttachment is stored as
        /// AddAttachment and AppendAdhocDocument as AppendDocument. Changing these constants
        /// changes the XML that both writing and reading use.
        /// </summary>
        private const String XmlAddAdhocAttachment = "AddAttachment";
        private const String XmlAppendAdhocDocument = "AppendDocument";
        private const String XmlAddFreeHandAnnotation = "AddFreeHandAnnotation";
        private const String XmlAddPictureAnnotation = "AddPictureAnnotation";
        private const String XmlAddTextAnnotations = "AddTextAnnotations";
        private const String XmlAddAndSignField = "AddAndSignField";
        private const String XmlAddAndStampField = "AddAndStampField";
        private const String XmlRejectWorkstep = "RejectWorkstep";
        private const String XmlRejectWorkstepDelegation = "RejectWorkstepDelegation";
        private const String XmlFinishDocument = "FinishDocument";
        private const String XmlUndoLastAction = "UndoLastAction";
        private const String XmlRotatePages = "RotatePages";


        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            // For manager output the whole element, including its leading comment, is left out.
            // Reading such output through FromXElement gives the all-false default instance.
            if (outputDefinition.IsManager)
            {
                return;
            }

            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("Defines which actions are allowed at the current state of the workstep. These actions may change after each action performed on the workstep");
            }
            // Every child lies inside this one element, which the single WriteEndElement at the
            // end closes; an early return after this point would leave it open.
            writer.WriteStartElement(XmlRoot);

            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("Defines if adhoc attachments can be added");
            }
            // All flags are written, false ones included, so a round trip keeps each value without
            // relying on the reader's fallbacks.
            WorkstepConfigurationParser.WriteElement(writer, XmlAddAdhocAttachment, AddAdhocAttachment);

            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("Defines if adhoc documents can be appended");
            }
            WorkstepConfigurationParser.WriteElement(writer, XmlAppendAdhocDocument, AppendAdhocDocument);

            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("Defines if adhoc picture annotations can be added");
            }
            WorkstepConfigurationParser.WriteElement(writer, XmlAddPictureAnnotation, AddPictureAnnotation);

            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("Defines if adhoc freehand annotations can be added");
            }
            WorkstepConfigurationParser.WriteElement(writer, XmlAddFreeHandAnnotation, AddFreeHandAnnotation);

            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("Defines if adhoc text annotations can be added");
            }
            WorkstepConfigurationParser.WriteElement(writer, XmlAddTextAnnotations, AddTextAnnotations);

            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("Defines if adhoc signatures can be added");
            }
            // The sign and stamp flags are separate in the output, even though parsing uses the
            // sign flag as the default for the stamp flag.
            WorkstepConfigurationParser.WriteElement(writer, XmlAddAndSignField, AddAndSignField);
            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("Defines if adhoc stamping can be applied");
            }
            WorkstepConfigurationParser.WriteElement(writer, XmlAddAndStampField, AddAndStampField);
            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("Defines if the workstep can be rejected");
            }
            // The write order here does not follow the property order; FromXElement asks for each
            // element by its name.
            WorkstepConfigurationParser.WriteElement(writer, XmlRejectWorkstepDelegation, RejectWorkstepDelegation);
            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("Defines if the workstep can be rejected");
            }
            WorkstepConfigurationParser.WriteElement(writer, XmlRejectWorkstep, RejectWorkstep);
            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("Defines if the workstep can be finished at the moment. A workstep can only be finished as soon as all required tasks are performed");
            }
            WorkstepConfigurationParser.WriteElement(writer, XmlFinishDocument, FinishDocument);
            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("Defines if an action can be undone at the moment");
            }
            WorkstepConfigurationParser.WriteElement(writer, XmlUndoLastAction, UndoLastAction);

            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("Defines if workstep can be rotated");
            }
            // RotatePages is read with an explicit false fallback, so an element without it parses
            // as false.
            WorkstepConfigurationParser.WriteElement(writer, XmlRotatePages, RotatePages);

            writer.WriteEndElement();
        }

        public static CurrentPossibleActions FromXElement(XElement root)
        {
            // A missing element yields an instance with every flag false instead of null, so
            // callers can read flags without a null check.
            if (root == null)
                return new CurrentPossibleActions();

            return new CurrentPossibleActions
            {
                AddAdhocAttachment = WorkstepConfigurationParser.GetBoolValue(root, XmlAddAdhocAttachment) == true,
                AppendAdhocDocument = WorkstepConfigurationParser.GetBoolValue(root, XmlAppendAdhocDocument) == true,
                AddFreeHandAnnotation = WorkstepConfigurationParser.GetBoolValue(root, XmlAddFreeHandAnnotation) == true,
                AddPictureAnnotation = WorkstepConfigurationParser.GetBoolValue(root, XmlAddPictureAnnotation, false) == true,
                AddTextAnnotations = WorkstepConfigurationParser.GetBoolValue(root, XmlAddTextAnnotations) == true,
                AddAndSignField = WorkstepConfigurationParser.GetBoolValue(root, XmlAddAndSignField) == true,
                AddAndStampField = WorkstepConfigurationParser.GetBoolValue(root, XmlAddAndStampField, WorkstepConfigurationParser.GetBoolValue(root, XmlAddAndSignField)) == true,
                RejectWorkstep = WorkstepConfigurationParser.GetBoolValue(root, XmlRejectWorkstep) == true,
                RejectWorkstepDelegation = WorkstepConfigurationParser.GetBoolValue(root, XmlRejectWorkstepDelegation, false) == true,          
                FinishDocument = WorkstepConfigurationParser.GetBoolValue(root, XmlFinishDocument) == true,
                UndoLastAction = WorkstepConfigurationParser.GetBoolValue(root, XmlUndoLastAction) == true,
                RotatePages = WorkstepConfigurationParser.GetBoolValue(root, XmlRotatePages, false) == true,
            };

        }
        #endregion
    }
}
