/*
 * An abstract workstep configuration that gathers the document-level sections on top of
 * WorkstepSettings: signature template, PDF forms, attachments, reading and annotation tasks,
 * authentication, sender and receiver data, policy, agreements, intro texts, resource URIs,
 * logging data and navigation. ReadFromXml fills each section from a named child element.
 * AppendInnerElementsToDocument writes the sections back after the base settings in a fixed order,
 * skipping null ones. The creation time is captured at construction and replaced by a parsed
 * timeCreated when present; this class always writes it last.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Linq;
using quateza.WorkstepController.Types.Annotations;
using quateza.WorkstepController.Types.Infrastructure;
using quateza.WorkstepController.Types.ParsePdfStrings;
using quateza.WorkstepController.Types.SignAnywhere;
using quateza.WorkstepController.Types.SignAnywhere.AuthenticationMethods;

namespace quateza.WorkstepController.Types
{
    [DataContract(Namespace = NameSpace, Name = "GenericWorkstepConfiguration")]
    public abstract class GenericWorkstepConfiguration : WorkstepSettings
    {
        private const string XmlAdditionalClientWorkstepInformation = "AdditionalClientWorkstepInformation";
        private const string XmlDateTimeCreated = "timeCreated";
        /// <summary>
        /// Starts as the UTC construction time. ReadFromXml passes it as the fallback, so XML
        /// without timeCreated keeps the time the object was built rather than a default date.
        /// </summary>
        private DateTime _dateTimeCreated = DateTime.UtcNow;

        /// <summary>
        /// This and the three other initialized sections exist on every construction path,
        /// including the XElement one, until ReadFromXml replaces them with whatever each section's
        /// FromXElement returns.
        /// </summary>
        [DataMember]
        public AttachmentFields AttachmentFields { get; set; } = new AttachmentFields();

        [DataMember]
        public ViewerPreferences ViewerPreferences { get; set; } = new ViewerPreferences();

        [DataMember]
        public ReceiverInformation ReceiverInformation { get; set; } = new ReceiverInformation();

        [DataMember]
        public TypewriterAnnotationTaskInfo TypewriterAnnotationTaskInfo { get; set; }= new TypewriterAnnotationTaskInfo();

        /// <summary>
        /// Only forwards root to the base. None of the sections created by the parameterless
        /// constructor are made here, so those stay null unless ReadFromXml or the caller assigns
        /// them.
        /// </summary>
        protected GenericWorkstepConfiguration(XElement root) : base(root)
        {
        }

        /// <summary>
        /// Creates the template, forms, policy and finish action so that a configuration built in
        /// code can be written immediately. This matters most for WorkstepPolicy, which is written
        /// without a null check.
        /// </summary>
        protected GenericWorkstepConfiguration()
        {
            SignatureTemplate = new SignatureTemplate();
            PdfForms = new FormFilling.PdfForms();
            WorkstepPolicy = new Policy();
            FinishAction = new FinishAction();
        }

        [DataMember]
        public FormFilling.PdfForms PdfForms { get; set; }

        [DataMember]
        public SignatureTemplate SignatureTemplate { get; set; }

        [DataMember]
        public Policy WorkstepPolicy { get; set; }

        [DataMember]
        public AttachmentTaskInfo AttachmentTaskInfo { get; set; }

        [DataMember]
        public ReadingTaskInfo ReadingTaskInformation { get; set; }

        [DataMember]
        public PictureAnnotationTaskInfo PictureAnnotationTaskInfo { get; set; }

        /// <summary>
        /// is added to the final worksteps.xml sent to the client for the storage of client 
        /// specific data like serialized history items or other configurations for client specific task types
        /// </summary>
        [DataMember]
        public XElement AdditionalClientWorkstepInformation { get; set; }

        //this time is set in the constructor, see reference above.
        [DataMember]
        public DateTime DateTimeCreated => _dateTimeCreated;

        [DataMember]
        public AuthenticationMethodCollection AuthenticationMethods { get; set; }

        [DataMember]
        public SenderInformation SenderInformation { get; set; }

        [DataMember]
        public Agreements Agreement { get; set; }

        [DataMember]
        public IntroTexts Introduction { get; set; }

        [DataMember]
        public ResourceUris ResourceUris { get; set; }

        [DataMember]
        public LoggingMetaInformation LoggingMetaInformation { get; set; }

        [DataMember]
        public Navigation Navigation { get; set; }

        /// <summary>
        /// Runs the single-argument overload first, then stops on a null root before touching
        /// parsingDefinition, so parsingDefinition may be null only when root is null. Each section
        /// is then looked up by its exact element name, whose casing varies between sections, for
        /// example signatureTemplate versus AttachmentTaskInfo.
        /// </summary>
        protected void ReadFromXml(XElement root, ParsingDefinition parsingDefinition)
        {
            ReadFromXml(root);

            if (root == null)
            {
                return;
            }

            // Only the signature template and the PDF forms receive
            // AllowUpdatingFromDocumentFields; the other sections parse without parsingDefinition.
            SignatureTemplate = SignatureTemplate.FromXElement(root.Element("signatureTemplate"),
                parsingDefinition.AllowUpdatingFromDocumentFields);
            PdfForms = FormFilling.PdfForms.FromXElement(root.Element("pdfForms"),
                parsingDefinition.AllowUpdatingFromDocumentFields);

            //attachment
            AttachmentFields = Types.AttachmentFields.FromXElement(root.Element("attachmentFields"));
            AttachmentTaskInfo = AttachmentTaskInfo.FromXElement(root.Element("AttachmentTaskInfo"));

            //reading
            ReadingTaskInformation = ReadingTaskInfo.FromXElement(root.Element("ReadingTaskInfo"));

            //picture annotation
            PictureAnnotationTaskInfo = Types.PictureAnnotationTaskInfo.FromXElement(root.Element("PictureAnnotationTaskInfo"));

            //general stuff
            AuthenticationMethods =
                AuthenticationMethodCollection.FromXElement(root.Element("AuthenticationMethods"));
            SenderInformation = SignAnywhere.SenderInformation.FromXElement(root.Element("senderInformation"));
            ReceiverInformation = SignAnywhere.ReceiverInformation.FromXElement(root.Element("receiverInformation"));

            ViewerPreferences = SignAnywhere.ViewerPreferences.FromXElement(root.Element("ViewerPreferences"));

            WorkstepPolicy = Policy.FromXElement(root.Element("Policy"));

            // Assigns the backing field directly, because DateTimeCreated has no setter.
            _dateTimeCreated = WorkstepConfigurationParser.GetDateTimeValue(root, XmlDateTimeCreated, _dateTimeCreated);

            Agreement = Agreements.FromXElement(root.Element("Agreements"));
            Introduction = IntroTexts.FromXElement(root.Element("IntroTexts"));

            var addClientInfo = root.Element(XmlAdditionalClientWorkstepInformation);
            // An element that is missing or has no child elements leaves the property unchanged,
            // so text-only content is not kept. GetChildNode receives the wrapper element, not
            // root.
            if (addClientInfo != null && addClientInfo.HasElements)
            {
                AdditionalClientWorkstepInformation = WorkstepConfigurationParser.GetChildNode(addClientInfo);
            }

            //annotations
            TypewriterAnnotationTaskInfo = Annotations.TypewriterAnnotationTaskInfo.FromXElement(root.Element("TypewriterAnnotationTaskInfo"));

            ResourceUris = Types.ResourceUris.FromXElement(root.Element("resourceUris"));

            LoggingMetaInformation = Infrastructure.LoggingMetaInformation.FromXElement(root.Element("LoggingMetaInformation"));
            Navigation = ParsePdfStrings.Navigation.FromXElement(root.Element("Navigation"));
        }

        /// <summary>
        /// Calls the base first so the inherited settings come before these sections. Every section
        /// except WorkstepPolicy is skipped when null.
        /// </summary>
        protected override void AppendInnerElementsToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            base.AppendInnerElementsToDocument(writer, outputDefinition);
            SignatureTemplate?.AppendToDocument(writer, outputDefinition);
            SenderInformation?.AppendToDocument(writer, outputDefinition);
            ReceiverInformation?.AppendToDocument(writer, outputDefinition);
            Agreement?.AppendToDocument(writer, outputDefinition);
            Introduction?.AppendToDocument(writer, outputDefinition);
            PdfForms?.AppendToDocument(writer, outputDefinition);

            //attachment related stuff
            AttachmentFields?.AppendToDocument(writer, outputDefinition);
            AttachmentTaskInfo?.AppendToDocument(writer, outputDefinition);

            //reading related stuff
            ReadingTaskInformation?.AppendToDocument(writer, outputDefinition);

            // picture annotation task
            PictureAnnotationTaskInfo?.AppendToDocument(writer, outputDefinition);

            // typewriter annotation task
            TypewriterAnnotationTaskInfo?.AppendToDocument(writer, outputDefinition);

            // Authentication methods are written only when at least one is available, so an empty
            // collection produces no element at all.
            if (AuthenticationMethods != null && AuthenticationMethods.AvailableMethods.Count > 0)
            {
                AuthenticationMethods.AppendToDocument(writer, outputDefinition);
            }
            ViewerPreferences?.AppendToDocument(writer, outputDefinition);
            // WorkstepPolicy must be set before writing, either by the parameterless constructor
            // or by ReadFromXml.
            WorkstepPolicy.AppendToDocument(writer, outputDefinition);

            if (AdditionalClientWorkstepInformation != null)
            {
                WriteElement(writer, outputDefinition.AddXmlComments,
                    XmlAdditionalClientWorkstepInformation, AdditionalClientWorkstepInformation,
                    "Any additional information needed for the client can be added here. This information is not parsed by the WSC it is only forwarded to the client. The additional information has to be an xml node. This node can contain any information needed.");
            }

            ResourceUris?.AppendToDocument(writer, outputDefinition);

            LoggingMetaInformation?.AppendToDocument(writer, outputDefinition);
            Navigation?.AppendToDocument(writer, outputDefinition);

            // Written unconditionally, so the output always carries a creation time even if the
            // input had none.
            WorkstepConfigurationParser.WriteElement(writer, XmlDateTimeCreated, DateTimeCreated);
        }

        /// <summary>
        /// Looks up the logging entry whose key equals "envelopeId" exactly, which is a
        /// case-sensitive comparison when keys are strings. When LoggingMetaInformation is null,
        /// the null-conditional short-circuits the rest of the chain, including .Value, and the
        /// method returns null.
        /// </summary>
        public string EnvelopeIdFromLoggingMetaInfo()
        {
            return LoggingMetaInformation?.Entries.FirstOrDefault(e => e.Key.Equals("envelopeId"))
                .Value;
        }
    }
}
