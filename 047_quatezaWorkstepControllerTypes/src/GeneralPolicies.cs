/*
 * Holds twenty workstep permissions, each wrapped in a ParsedValue<bool>, and converts them to and
 * from a GeneralPolicies XML element. Three constructors give different starting values: every
 * flag from one argument, a fixed set of defaults, or values parsed from XML with a fallback per
 * flag. AppendToDocument writes thirteen flags unconditionally and the seven adhoc flags only for
 * manager or creator output, so the written XML does not always carry every flag. FromXElement
 * returns null for a missing element, while the XElement constructor given null returns an object
 * with every flag false.
 */
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Linq;

namespace quateza.WorkstepController.Types
{
    [DataContract(Namespace = NameSpace, Name = "GeneralPolicies")]
    public class GeneralPolicies : ConfigElementRoot
    {
        /// <summary>
        /// Element names here are PascalCase and must match the input exactly, because each child
        /// is looked up by name with XElement.Element.
        /// </summary>
        public const string XmlRoot = "GeneralPolicies";

        /// <summary>
        /// The same private names are used for lookup when parsing and for writing, so renaming one
        /// changes both directions at once.
        /// </summary>
        private const string XmlAllowSaveDocument = "AllowSaveDocument";
        private const string XmlAllowSaveAuditTrail = "AllowSaveAuditTrail";
        private const string XmlAllowEmailDocument = "AllowEmailDocument";
        private const string XmlAllowPrintDocument = "AllowPrintDocument";
        private const string XmlAllowRotatingPages = "AllowRotatingPages";
        private const string XmlAllowFinishWorkstep = "AllowFinishWorkstep";
        private const string XmlAllowRejectWorkstep = "AllowRejectWorkstep";
        private const string XmlAllowRejectWorkstepDelegation = "AllowRejectWorkstepDelegation";
        private const string XmlAllowUndoLastAction = "AllowUndoLastAction";
        private const string XmlAllowAdhocSignatures = "AllowAdhocSignatures";
        private const string XmlAllowAdhocStampings = "AllowAdhocStampings";
        private const string XmlAllowAdhocFreeHandAnnotations = "AllowAdhocFreeHandAnnotations";
        private const string XmlAllowAdhocPictureAnnotations = "AllowAdhocPictureAnnotations";
        private const string XmlAllowAdhocTypewriterAnnotations = "AllowAdhocTypewriterAnnotations";
        private const string XmlAllowAdhocPdfAttachments = "AllowAdhocPdfAttachments";
        private const string XmlAllowAdhocPdfPageAppending = "AllowAdhocPdfPageAppending";
        private const string XmlAllowAppendFileToWorkstep = "AllowAppendFileToWorkstep";
        private const string XmlAllowAppendTasksToWorkstep = "AllowAppendTasksToWorkstep";
        private const string XmlAllowColorizePdfForms = "AllowColorizePdfForms";
        private const string XmlAllowReloadOfFinishedWorkstep = "AllowReloadOfFinishedWorkstep";

        /// <summary>
        /// Every flag starts as a new ParsedValue holding false. The constructors either set .Value
        /// on these instances or, when parsing, replace them with new ones from the parser.
        /// </summary>
        public ParsedValue<bool> AllowSaveDocument { get; set; } = new ParsedValue<bool>(false);
        public ParsedValue<bool> AllowSaveAuditTrail { get; set; } = new ParsedValue<bool>(false);
        public ParsedValue<bool> AllowEmailDocument { get; set; } = new ParsedValue<bool>(false);
        public ParsedValue<bool> AllowPrintDocument { get; set; } = new ParsedValue<bool>(false);
        public ParsedValue<bool> AllowRotatingPages { get; set; } = new ParsedValue<bool>(false);
        public ParsedValue<bool> AllowFinishWorkstep { get; set; } = new ParsedValue<bool>(false);
        public ParsedValue<bool> AllowRejectWorkstep { get; set; } = new ParsedValue<bool>(false);
        public ParsedValue<bool> AllowRejectWorkstepDelegation { get; set; } = new ParsedValue<bool>(false);
        public ParsedValue<bool> AllowUndoLastAction { get; set; } = new ParsedValue<bool>(false);
        public ParsedValue<bool> AllowAdhocSignatures { get; set; } = new ParsedValue<bool>(false);
        public ParsedValue<bool> AllowAdhocStampings { get; set; } = new ParsedValue<bool>(false);
        public ParsedValue<bool> AllowAdhocFreeHandAnnotations { get; set; } = new ParsedValue<bool>(false);
        public ParsedValue<bool> AllowAdhocPictureAnnotations { get; set; } = new ParsedValue<bool>(false);
        public ParsedValue<bool> AllowAdhocTypewriterAnnotations { get; set; } = new ParsedValue<bool>(false);
        public ParsedValue<bool> AllowAdhocPdfAttachments { get; set; } = new ParsedValue<bool>(false);
        public ParsedValue<bool> AllowAdhocPdfPageAppending { get; set; } = new ParsedValue<bool>(false);
        public ParsedValue<bool> AllowAppendFileToWorkstep { get; set; } = new ParsedValue<bool>(false);
        public ParsedValue<bool> AllowAppendTasksToWorkstep { get; set; } = new ParsedValue<bool>(false);
        public ParsedValue<bool> AllowColorizePdfForms { get; set; } = new ParsedValue<bool>(false);
        public ParsedValue<bool> AllowReloadOfFinishedWorkstep { get; set; } = new ParsedValue<bool>(false);

        /// <summary>
        /// Sets all twenty flags to defaultForAll. For example, new GeneralPolicies(true) grants
        /// every permission, including the adhoc ones that are written only for managers or
        /// creators.
        /// </summary>
        public GeneralPolicies(bool defaultForAll)
        {
            AllowSaveAuditTrail.Value = defaultForAll;
            AllowSaveDocument.Value = defaultForAll;
            AllowEmailDocument.Value = defaultForAll;
            AllowPrintDocument.Value = defaultForAll;
            AllowRotatingPages.Value = defaultForAll;
            AllowFinishWorkstep.Value = defaultForAll;
            AllowRejectWorkstep.Value = defaultForAll;
            AllowRejectWorkstepDelegation.Value = defaultForAll;
            AllowUndoLastAction.Value = defaultForAll;
            AllowAdhocSignatures.Value = defaultForAll;
            AllowAdhocStampings.Value = defaultForAll;
            AllowAdhocFreeHandAnnotations.Value = defaultForAll;
            AllowAdhocPictureAnnotations.Value = defaultForAll;
            AllowAdhocTypewriterAnnotations.Value = defaultForAll;
            AllowAdhocPdfAttachments.Value = defaultForAll;
            AllowAdhocPdfPageAppending.Value = defaultForAll;
            AllowAppendFileToWorkstep.Value = defaultForAll;
            AllowAppendTasksToWorkstep.Value = defaultForAll;
            AllowColorizePdfForms.Value = defaultForAll;
            AllowReloadOfFinishedWorkstep.Value = defaultForAll;
        }

        /// <summary>
        /// Grants finishing, page rotation and reloading a finished workstep. Every other flag
        /// keeps the false from its initializer; the three explicit false assignments restate that
        /// value.
        /// </summary>
        public GeneralPolicies()
        {
            AllowFinishWorkstep.Value = true;
            AllowRotatingPages.Value = true;
            AllowAppendFileToWorkstep.Value = false;
            AllowAppendTasksToWorkstep.Value = false;
            AllowColorizePdfForms.Value = false;
            AllowReloadOfFinishedWorkstep.Value = true;
        }

        /// <summary>
        /// Parses each flag from the child element of the same name. When root.Element returns null
        /// because the child is missing, the parser is handed a fallback. The fallback is false
        /// except for rotation, finishing and reload, which match the parameterless constructor's
        /// true values.
        /// </summary>
        public GeneralPolicies(XElement root) : base(root)
        {
            // With no element, the base constructor still receives null and every flag keeps its
            // initializer value false. This differs from the parameterless constructor, where
            // finish, rotate and reload are true.
            if (root == null)
            {
                return;
            }

            // Each result is a fresh ParsedValue from the parser, replacing the instance the
            // property initializer created.
            AllowSaveAuditTrail = WorkstepConfigurationParser.GetBoolParsedValue(root.Element(XmlAllowSaveAuditTrail), false);
            AllowSaveDocument = WorkstepConfigurationParser.GetBoolParsedValue(root.Element(XmlAllowSaveDocument), false);
            AllowEmailDocument = WorkstepConfigurationParser.GetBoolParsedValue(root.Element(XmlAllowEmailDocument), false);
            AllowPrintDocument = WorkstepConfigurationParser.GetBoolParsedValue(root.Element(XmlAllowPrintDocument), false);
            // Because the fallback is true, forbidding rotation requires an AllowRotatingPages
            // element that carries a false value; omitting the element grants it.
            AllowRotatingPages = WorkstepConfigurationParser.GetBoolParsedValue(root.Element(XmlAllowRotatingPages), true);
            AllowFinishWorkstep = WorkstepConfigurationParser.GetBoolParsedValue(root.Element(XmlAllowFinishWorkstep), true);
            AllowRejectWorkstep = WorkstepConfigurationParser.GetBoolParsedValue(root.Element(XmlAllowRejectWorkstep), false);
            AllowRejectWorkstepDelegation = WorkstepConfigurationParser.GetBoolParsedValue(root.Element(XmlAllowRejectWorkstepDelegation), false);
            AllowUndoLastAction = WorkstepConfigurationParser.GetBoolParsedValue(root.Element(XmlAllowUndoLastAction), false);
            AllowAdhocSignatures = WorkstepConfigurationParser.GetBoolParsedValue(root.Element(XmlAllowAdhocSignatures), false);
            // The stamping fallback is the already parsed signature value, so this line must stay
            // after AllowAdhocSignatures is assigned. Example: AllowAdhocSignatures parsed as true
            // and no AllowAdhocStampings element gives stampings true. If this line ran earlier,
            // it would read the initializer's false instead.
            AllowAdhocStampings = WorkstepConfigurationParser.GetBoolParsedValue(root.Element(XmlAllowAdhocStampings), AllowAdhocSignatures.Value);
            AllowAdhocFreeHandAnnotations = WorkstepConfigurationParser.GetBoolParsedValue(root.Element(XmlAllowAdhocFreeHandAnnotations), false);
            AllowAdhocPictureAnnotations = WorkstepConfigurationParser.GetBoolParsedValue(root.Element(XmlAllowAdhocPictureAnnotations), false);
            AllowAdhocTypewriterAnnotations = WorkstepConfigurationParser.GetBoolParsedValue(root.Element(XmlAllowAdhocTypewriterAnnotations), false);
            AllowAdhocPdfAttachments = WorkstepConfigurationParser.GetBoolParsedValue(root.Element(XmlAllowAdhocPdfAttachments), false);
            AllowAdhocPdfPageAppending = WorkstepConfigurationParser.GetBoolParsedValue(root.Element(XmlAllowAdhocPdfPageAppending), false);
            AllowAppendFileToWorkstep = WorkstepConfigurationParser.GetBoolParsedValue(root.Element(XmlAllowAppendFileToWorkstep), false);
            AllowAppendTasksToWorkstep = WorkstepConfigurationParser.GetBoolParsedValue(root.Element(XmlAllowAppendTasksToWorkstep), false);
            AllowColorizePdfForms = WorkstepConfigurationParser.GetBoolParsedValue(root.Element(XmlAllowColorizePdfForms), false);
            // Like rotation and finishing, reloading a finished workstep is granted when its
            // element is missing.
            AllowReloadOfFinishedWorkstep = WorkstepConfigurationParser.GetBoolParsedValue(root.Element(XmlAllowReloadOfFinishedWorkstep), true);
        }

        /// <summary>
        /// Writes the GeneralPolicies element with one child per flag, serializing only each
        /// ParsedValue's Value. The output order differs from the declaration and parsing order;
        /// this class reads by element name, so the order does not affect its own parsing.
        /// </summary>
        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("Defines general policies for this workstep");
            }
            writer.WriteStartElement(XmlRoot);

            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("Is the client allowed to save the workstep document");
            }
            // Each flag follows the same pattern: an optional explanatory XML comment, then one
            // element carrying the current Value.
            WorkstepConfigurationParser.WriteElement(writer, XmlAllowSaveDocument, AllowSaveDocument.Value);

            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("Is the client allowed to save the audittrail document");
            }
            WorkstepConfigurationParser.WriteElement(writer, XmlAllowSaveAuditTrail, AllowSaveAuditTrail.Value);

            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("Is the client allowed to rotate the pages of the document");
            }
            WorkstepConfigurationParser.WriteElement(writer, XmlAllowRotatingPages, AllowRotatingPages.Value);

            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("Is the client allowed to append a file to the workstep");
            }
            WorkstepConfigurationParser.WriteElement(writer, XmlAllowAppendFileToWorkstep, AllowAppendFileToWorkstep.Value);

            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("Is the client allowed to add append tasks to the workstep");
            }
            WorkstepConfigurationParser.WriteElement(writer, XmlAllowAppendTasksToWorkstep, AllowAppendTasksToWorkstep.Value);

            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("Is the client allowed to email the workstep document");
            }
            WorkstepConfigurationParser.WriteElement(writer, XmlAllowEmailDocument, AllowEmailDocument.Value);

            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("Is the client allowed to print the workstep document");
            }
            WorkstepConfigurationParser.WriteElement(writer, XmlAllowPrintDocument, AllowPrintDocument.Value);

            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("Is the client allowed to finish the workstep");
            }
            WorkstepConfigurationParser.WriteElement(writer, XmlAllowFinishWorkstep, AllowFinishWorkstep.Value);

            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("Is the client allowed to reject the workstep");
            }
            WorkstepConfigurationParser.WriteElement(writer, XmlAllowRejectWorkstep, AllowRejectWorkstep.Value);

            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("Is the client allowed to reject the workstep with reject type 'Delegation'");
            }
            WorkstepConfigurationParser.WriteElement(writer, XmlAllowRejectWorkstepDelegation, AllowRejectWorkstepDelegation.Value);

            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("Is the client allowed to undo actions");
            }
            WorkstepConfigurationParser.WriteElement(writer, XmlAllowUndoLastAction, AllowUndoLastAction.Value);

            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("Is the client allowed to colorize pdf forms");
            }
            WorkstepConfigurationParser.WriteElement(writer, XmlAllowColorizePdfForms, AllowColorizePdfForms.Value);

            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("Is the client allowed to view/download the document after finishing");
            }
            WorkstepConfigurationParser.WriteElement(writer, XmlAllowReloadOfFinishedWorkstep, AllowReloadOfFinishedWorkstep.Value);

            // The seven adhoc flags are written only when the output is for a manager or creator.
            // Otherwise they are omitted, and re-reading that XML through the XElement constructor
            // sets them all to false. For example, a stored AllowAdhocSignatures of true becomes
            // false, and stampings follows it through its fallback.
            if (outputDefinition.IsManagerOrCreator)
            {
                if (outputDefinition.AddXmlComments)
                {
                    writer.WriteComment("Is the client allowed to add adhoc attachments");
                }
                WorkstepConfigurationParser.WriteElement(writer, XmlAllowAdhocPdfAttachments, AllowAdhocPdfAttachments.Value);

                if (outputDefinition.AddXmlComments)
                {
                    writer.WriteComment("Is the client allowed to add signatures which are not defined in the tasks");
                }
                WorkstepConfigurationParser.WriteElement(writer, XmlAllowAdhocSignatures, AllowAdhocSignatures.Value);

                if (outputDefinition.AddXmlComments)
                {
                    writer.WriteComment("Is the client allowed to add stampings which are not defined in the tasks");
                }
                WorkstepConfigurationParser.WriteElement(writer, XmlAllowAdhocStampings, AllowAdhocStampings.Value);

                if (outputDefinition.AddXmlComments)
                {
                    writer.WriteComment("Is the client allowed to add adhoc freehand annotations");
                }
                WorkstepConfigurationParser.WriteElement(writer, XmlAllowAdhocFreeHandAnnotations, AllowAdhocFreeHandAnnotations.Value);

                if (outputDefinition.AddXmlComments)
                {
                    writer.WriteComment("Is the client allowed to add adhoc typewriter annotations");
                }
                WorkstepConfigurationParser.WriteElement(writer, XmlAllowAdhocTypewriterAnnotations, AllowAdhocTypewriterAnnotations.Value);

                if (outputDefinition.AddXmlComments)
                {
                    writer.WriteComment("Is the client allowed to add adhoc picture annotations");
                }
                WorkstepConfigurationParser.WriteElement(writer, XmlAllowAdhocPictureAnnotations, AllowAdhocPictureAnnotations.Value);

                if (outputDefinition.AddXmlComments)
                {
                    writer.WriteComment("Is the client allowed to append adhoc documents");
                }
                WorkstepConfigurationParser.WriteElement(writer, XmlAllowAdhocPdfPageAppending, AllowAdhocPdfPageAppending.Value);
            }

            // Closes the GeneralPolicies element after both branches, so the writer returns to the
            // parent's level whether or not the adhoc block ran.
            writer.WriteEndElement();
        }

        /// <summary>
        /// Returns null for a missing element; only a present element reaches the parsing
        /// constructor and its per-flag fallbacks.
        /// </summary>
        public static GeneralPolicies FromXElement(XElement root)
        {
            if (root == null)
            {
                return null;
            }
            return new GeneralPolicies(root);
        }
    }
}
