/*
 * Holds the workflow information for a workstep, reads it from an XML element and writes it back
 * through an XmlWriter. The XElement constructor reads the status, the envelope's documents,
 * attachments, per-document page sizes, the expiry time and the authentication flag, then passes
 * the element to the base class's ReadFromXml for the remaining configuration. Writing mirrors
 * that path: AppendToDocument opens the root element with a version attribute and
 * AppendInnerElementsToDocument writes the first document's values, every document's page sizes,
 * the base configuration, the status, the envelope and the attachments in that order.
 * UpdatePositionsToUpperLeft uses the stored page sizes to move positions from the PDF's
 * bottom-left origin to a top-left one. WorkstepStatus and WorkstepModifications hold the signer's
 * progress and the recorded changes, and each has its own FromXElement and AppendToDocument that
 * are nested into this output.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;
using Quatevio.Ssp.Common;
using Quatevio.Ssp.Common.IO;
using quateza.WorkstepController.Types.FormFilling;
using quateza.WorkstepController.Types.Infrastructure;
using quateza.WorkstepController.Types.ParsePdfStrings;
using quateza.WorkstepController.Types.SignAnywhere;
using quateza.WorkstepController.Types.SignAnywhere.AuthenticationMethods;
#pragma warning disable 1591

namespace quateza.WorkstepController.Types
{
    public abstract partial class WorkstepInformation : GenericWorkstepConfiguration, IWorkstepInformation

    {
        #region XML
        /// <summary>
        /// Name of the element that AppendToDocument opens around all inner elements.
        /// </summary>
        public const string XmlRoot = "WorkStepInformation";
        /// <summary>
        /// Attribute on the root element that carries the value of WscVersion.
        /// </summary>
        protected const string XmlAttrWscVersion = "wscVersion";

        #endregion
        /// <summary>
        /// Computed once for the type from the running assembly's version and shared by every
        /// instance.
        /// </summary>
        private static readonly string Version = Assembly.GetExecutingAssembly().GetName().Version.ToString();

        /// <summary>
        /// Set from the running assembly in the constructors and never from the parsed XML, so a
        /// read-then-write round trip writes the current assembly's version.
        /// </summary>
        private readonly string _wscVersion;

        /// <summary>
        /// Starts as an empty status, so a default-constructed instance never hands out a null
        /// WorkstepStatus.
        /// </summary>
        private WorkstepStatus _status = new WorkstepStatus();

        protected WorkstepInformation()
        {
            this._wscVersion = Version;
        }

        /// <summary>
        /// Callers pass the WorkStepInformation element itself; allowUpdatingFromDocumentFields is
        /// passed unchanged to the base parser at the end.
        /// </summary>
        protected WorkstepInformation(XElement root,
            bool allowUpdatingFromDocumentFields = false)
        {
            this._status = new WorkstepStatus();
            // With no element there is nothing to parse, and the object keeps only the fresh
            // status assigned above.
            if (root == null)
            {
                return;
            }

            this._wscVersion = Version;
            // FromXElement returns null when the status element is absent, so in that case this
            // replaces the fresh status with null; the writer below uses a null-conditional call
            // for this reason.
            this.WorkstepStatus = WorkstepStatus.FromXElement(root.Element(WorkstepStatus.XmlRoot));

            EnvelopeInformation envelopeInformation =
                EnvelopeInformation.FromXElement(root.Element(EnvelopeInformation.XmlRoot), false);

            // Elements without envelope information still describe one document through the flat
            // page count and name elements, so a one-document envelope is built with reference
            // number 1 and an empty page size list that the page size loop below fills.
            if (envelopeInformation == null)
            {
                //for compatibility with older steps, we have to use this.
                var emdi = new EnvelopeDocumentInformation()
                {
                    DocRefNumber = 1,
                    NumberOfPages = XmlUtils.GetIntValue(root, NumPagesXmlRoot, null),
                    Name = XmlUtils.GetValue(root, DocumentNameXmlRoot, false),
                    PageSizes = new List<SizeF>()
                };
                envelopeInformation = new EnvelopeInformation();
                // Keyed by the document's reference number, which is how the page size loop and
                // UpdatePositionsToUpperLeft later look documents up.
                envelopeInformation.Documents.Add(emdi.DocRefNumber, emdi);
            }

            // Must be assigned before the page size loop, which writes into the documents of this
            // property.
            this.EnvelopeInformation = envelopeInformation;

            this.Attachments = new List<Attachment>();
            // Each attachment element is parsed on its own; results that come back null are
            // skipped and do not stop the loop.
            foreach (var attachmentXElement in root.Elements(Attachment.XmlRoot))
            {
                var attachment = Attachment.FromXElement(attachmentXElement);
                if (attachment != null)
                {
                    Attachments.Add(attachment);
                }
            }

            // One size element per document; its document reference attribute falls back to 1, so
            // a file written with a single unmarked block still lands on the fallback document
            // created above.
            foreach (var docSizeElement in root.Elements(DocumentSizeConstants.XmlRoot))
            {
                // The number must match a document already present in EnvelopeInformation, because
                // the indexer below looks it up and does not create one.
                var docRefNumber = XmlUtils.GetAttributeIntValue(docSizeElement, DocumentSizeConstants.XmlAttrDocRef, 1);

                foreach (var pageSizeElement in docSizeElement.Elements(PageSizeConstants.XmlRoot))
                {
                    // The XML stores height before width, but SizeF takes width first; the
                    // argument order below swaps them back, e.g. height 842 and width 595 become
                    // SizeF(595, 842).
                    float pageHeightPt = XmlUtils.GetAttributeFloatValue(pageSizeElement, PageSizeConstants.XmlAttrHeight, null);
                    float pageWidthPt = XmlUtils.GetAttributeFloatValue(pageSizeElement, PageSizeConstants.XmlAttrWidth, null);
                    // Pages are appended in the order the elements appear, so list index 0 is page
                    // 1; the writer emits them in the same order with 1-based page numbers.
                    this.EnvelopeInformation.Documents[docRefNumber].PageSizes.Add(new SizeF(pageWidthPt, pageHeightPt));
                }
            }

            // Empty or missing text leaves ExpirationDateTime at its default value.
            string tmp = XmlUtils.GetValue(root, ExpirationDateTimeXmlRoot, (string)null);
            if (!String.IsNullOrEmpty(tmp))
            {
                // Utc mode turns the parsed value into UTC whatever offset the text carries, so
                // later comparisons work on one time zone.
                this.ExpirationDateTime = XmlConvert.ToDateTime(
                    tmp,
                    XmlDateTimeSerializationMode.Utc);
            }

            this.AuthenticationNecessary = XmlUtils.GetBoolValue(root, AuthenticationNecessaryXmlRoot, false);
            // Runs last so the generic configuration is parsed from the same element after the
            // workstep-specific parts.
            base.ReadFromXml(root, new ParsingDefinition
            {
                AllowUpdatingFromDocumentFields = allowUpdatingFromDocumentFields
            });
        }

        /// <summary>
        /// Settable to null, which FromXElement can also produce; code reading it should allow for
        /// null.
        /// </summary>
        public WorkstepStatus WorkstepStatus
        {
            get { return _status; }
            set => _status = value;
        }

        /// <summary>
        /// Reports only the first document, e.g. an envelope of a 3-page and a 5-page document
        /// gives 3; any missing link in the chain gives 0.
        /// </summary>
        public int NumberOfPages => EnvelopeInformation?.Documents?.FirstDocument?.NumberOfPages ?? 0;

        /// <summary>
        /// Empty string rather than null when there is no first document, so the writer always has
        /// a value to emit.
        /// </summary>
        public string DocumentName => EnvelopeInformation?.Documents?.FirstDocument?.Name ?? string.Empty;

        public string WscVersion => _wscVersion;

        /// <summary>
        /// Describes the Attachments the Signer can/has to submit
        /// </summary>
        public List<Attachment> Attachments { get; set; }

        /// <summary>
        /// When no first document exists a new empty list is returned each time, so items added to
        /// that list are not stored anywhere.
        /// </summary>
        public List<SizeF> PageSizes => EnvelopeInformation?.Documents?.FirstDocument?.PageSizes ?? new List<SizeF>();

        /// <summary>
        /// Is the Date &amp; Time after at which this envelope is no longer available.
        /// </summary>
        public DateTime ExpirationDateTime { get; set; }

        public EnvelopeInformation EnvelopeInformation { get; set; }

        /// <summary>
        /// Read from and written to its own element; false when the element is absent.
        /// </summary>
        public bool AuthenticationNecessary { get; set; }

        /// <summary>
        /// Wraps the inner elements in the root element and stamps the assembly version on it; the
        /// optional comment is written before the element opens, so it appears outside it.
        /// </summary>
        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("Describes where and how a step is to be processed. As well as some properties of the signing process and the signer's status, also known as 'workflow information'");
            }

            writer.WriteStartElement(XmlRoot);
            writer.WriteAttributeString(XmlAttrWscVersion, WscVersion);

            this.AppendInnerElementsToDocument(writer, outputDefinition);

            writer.WriteEndElement();
        }

        /// <summary>
        /// Converts stored positions from PDF coordinates (origin at the bottom left) to an
        /// upper-left origin using each document's page heights. Running it a second time applies
        /// the flip again and returns the values to where they started, so it must run exactly once
        /// per conversion.
        /// </summary>
        public void UpdatePositionsToUpperLeft()
        {
            // Maps each document reference number to its page size list; Dictionary.Add throws if
            // two documents share a reference number.
            var docsAndTheirPagesDictionary = new Dictionary<int, List<SizeF>>();
            foreach (var doc in this.EnvelopeInformation.Documents.Values)
            {
                docsAndTheirPagesDictionary.Add(doc.DocRefNumber, doc.PageSizes);
                // Form field positions are converted one document at a time with that document's
                // own page sizes.
                this.UpdateFormFieldPositionsToUpperLeft(doc.PageSizes, doc.DocRefNumber);
            }

            //update the annotation positions
            //=============================
            foreach (var annotationConfiguration in TypewriterAnnotationTaskInfo.PredefinedTypewriterAnnotationConfigurations)
            {
                //typewriter position
                var pageSize = docsAndTheirPagesDictionary[annotationConfiguration.DocRefNumber][annotationConfiguration.PageNumber - 1];
                // The new Y is the distance from the top edge, e.g. on an 842 pt high page a Y of
                // 100 from the bottom becomes 742. PageNumber is 1-based, hence the minus one
                // above; an unknown document reference throws KeyNotFoundException and a page
                // beyond the list throws ArgumentOutOfRangeException.
                annotationConfiguration.PositionY = pageSize.Height - annotationConfiguration.PositionY;
            }

            //update the field positions (signaturefields, ...)
            //=================================================
            this.UpdatePositionsToUpperLeft(docsAndTheirPagesDictionary);
        }

        /// <summary>
        /// The flat page count and document name describe only the first document, the format older
        /// steps use, and the full envelope information is written again further down.
        /// </summary>
        protected override void AppendInnerElementsToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("How many pages of the first document; ");
            }
            XmlUtils.WriteElement(writer, NumPagesXmlRoot, NumberOfPages);

            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("The document's file name, should one have been specified during the creation of the envelope");
            }
            XmlUtils.WriteElement(writer, DocumentNameXmlRoot, DocumentName);

            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("The date and time, after which the documents attached to this workstep are no longer available.");
            }
            // Written even when never set, in which case the element carries DateTime's default
            // value.
            XmlUtils.WriteElement(writer, ExpirationDateTimeXmlRoot, this.ExpirationDateTime);

            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("If the signer has to verify his identity via an authentication method (SMS tan, app ioming, video identification, etc)");
            }
            XmlUtils.WriteElement(writer, AuthenticationNecessaryXmlRoot, this.AuthenticationNecessary);

            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("Is used to transmit the pages' sizes (WxH) of the selected documents to the client.");
            }
            // Page sizes are written only when envelope documents exist; without them no size
            // elements appear.
            if (this.EnvelopeInformation?.Documents != null)
            {
                // One size block per document keyed by its reference number, which the
                // constructor's page size loop reads back into the matching document.
                foreach (var docRefNumber in this.EnvelopeInformation.Documents.Keys)
                {
                    writer.WriteStartElement(DocumentSizeConstants.XmlRoot);
                    writer.WriteAttributeString(DocumentSizeConstants.XmlAttrDocRef,
                        XmlConvert.ToString(docRefNumber));

                    var pageSizeList = this.EnvelopeInformation.Documents[docRefNumber].PageSizes;
                    // The list index drives the 1-based page attribute, so element order and page
                    // numbering stay in step.
                    for (var i = 0; i < pageSizeList.Count; i++)
                    {
                        if (outputDefinition.AddXmlComments)
                        {
                            writer.WriteComment("In PDF points and using the PDF coordinate system, i.e. the lower left corner of the document is the origin.");
                            writer.WriteComment("The height and width of each page, is (source) document dependent");
                            writer.WriteComment($"The page number, 'pageid' is 1-based: 1 is the first page e.g.");
                            writer.WriteComment($"Some metrics: 1 pt = 1/72 inch = 2.83 mm: 1 " + ((char)178).ToString() + " = 0.08 " + ((char)178).ToString() + " ~ 2400 " + ((char)178).ToString() + ";  A4 = 595x842 pt = 210x297 mm");
                        }
                        var current = pageSizeList[i];
                        writer.WriteStartElement(PageSizeConstants.XmlRoot);
                        // Invariant culture keeps the decimal separator a dot on every machine,
                        // e.g. 595.5 never becomes 595,5.
                        writer.WriteAttributeString(PageSizeConstants.XmlAttrHeight, current.Height.ToString(CultureInfo.InvariantCulture));
                        writer.WriteAttributeString(PageSizeConstants.XmlAttrWidth, current.Width.ToString(CultureInfo.InvariantCulture));
                        writer.WriteAttributeString(PageSizeConstants.XmlAttrPage, (i + 1).ToString(CultureInfo.InvariantCulture));
                        writer.WriteEndElement();
                    }

                    writer.WriteEndElement();
                }
            }

            // Order of the remaining output: base configuration, then status, then envelope, then
            // attachments; status and envelope are skipped when null.
            base.AppendInnerElementsToDocument(writer, outputDefinition);
            WorkstepStatus?.AppendToDocument(writer, outputDefinition);
            EnvelopeInformation?.AppendToDocument(writer, outputDefinition);

            // Attachments is null on a default-constructed instance until a caller assigns it,
            // hence the check.
            if (Attachments != null)
            {
                foreach (var attachment in Attachments)
                {
                    attachment.AppendToDocument(writer, outputDefinition);
                }
            }
        }

        /// <summary>
        /// Each explicit interface member here forwards straight to the base class member of the
        /// same name, so reading or writing through IWorkstepInformation changes the same state as
        /// the base class.
        /// </summary>
        PdfForms IWorkstepInformation.PdfForms
        {
            get { return base.PdfForms; }
            set { base.PdfForms = value; }
        }

        SignatureTemplate IWorkstepInformation.SignatureTemplate
        {
            get { return base.SignatureTemplate; }
            set { base.SignatureTemplate = value; }
        }

        Policy IWorkstepInformation.WorkstepPolicy
        {
            get { return base.WorkstepPolicy; }
            set { base.WorkstepPolicy = value; }
        }

        AttachmentTaskInfo IWorkstepInformation.AttachmentTaskInfo
        {
            get { return base.AttachmentTaskInfo; }
            set { base.AttachmentTaskInfo = value; }
        }

        AttachmentFields IWorkstepInformation.AttachmentFields
        {
            get { return base.AttachmentFields; }
            set { base.AttachmentFields = value; }
        }

        ReadingTaskInfo IWorkstepInformation.ReadingTaskInformation
        {
            get { return base.ReadingTaskInformation; }
            set { base.ReadingTaskInformation = value; }
        }

        PictureAnnotationTaskInfo IWorkstepInformation.PictureAnnotationTaskInfo
        {
            get { return base.PictureAnnotationTaskInfo; }
            set { base.PictureAnnotationTaskInfo = value; }
        }

        XElement IWorkstepInformation.AdditionalClientWorkstepInformation
        {
            get { return base.AdditionalClientWorkstepInformation; }
            set { base.AdditionalClientWorkstepInformation = value; }
        }

        /// <summary>
        /// Read-only through the interface; only the base class sets the creation time.
        /// </summary>
        DateTime IWorkstepInformation.DateTimeCreated => base.DateTimeCreated;

        AuthenticationMethodCollection IWorkstepInformation.AuthenticationMethods
        {
            get { return base.AuthenticationMethods; }
            set { base.AuthenticationMethods = value; }
        }

        ViewerPreferences IWorkstepInformation.ViewerPreferences
        {
            get { return base.ViewerPreferences; }
            set { base.ViewerPreferences = value; }
        }

        SenderInformation IWorkstepInformation.SenderInformation
        {
            get { return base.SenderInformation; }
            set { base.SenderInformation = value; }
        }

        ReceiverInformation IWorkstepInformation.ReceiverInformation
        {
            get { return base.ReceiverInformation; }
            set { base.ReceiverInformation = value; }
        }

        Agreements IWorkstepInformation.Agreement
        {
            get { return base.Agreement; }
            set { base.Agreement = value; }
        }

        IntroTexts IWorkstepInformation.Introduction
        {
            get { return base.Introduction; }
            set { base.Introduction = value; }
        }

        Annotations.TypewriterAnnotationTaskInfo IWorkstepInformation.TypewriterAnnotationTaskInfo
        {
            get { return base.TypewriterAnnotationTaskInfo; }
            set { base.TypewriterAnnotationTaskInfo = value; }
        }

        ResourceUris IWorkstepInformation.ResourceUris
        {
            get { return base.ResourceUris; }
            set { base.ResourceUris = value; }
        }

        LoggingMetaInformation IWorkstepInformation.LoggingMetaInformation
        {
            get { return base.LoggingMetaInformation; }
            set { base.LoggingMetaInformation = value; }
        }

        ParsePdfStrings.Navigation IWorkstepInformation.Navigation
        {
            get { return base.Navigation; }
            set { base.Navigation = value; }
        }

        int IWorkstepInformation.WorkstepTimeToLiveInMinutes
        {
            get { return base.WorkstepTimeToLiveInMinutes; }
            set { base.WorkstepTimeToLiveInMinutes = value; }
        }

        string IWorkstepInformation.WorkstepLabel
        {
            get { return base.WorkstepLabel; }
            set { base.WorkstepLabel = value; }
        }

        int IWorkstepInformation.SmallTextZoomFactorPercent
        {
            get { return base.SmallTextZoomFactorPercent; }
            set { base.SmallTextZoomFactorPercent = value; }
        }

        FinishAction IWorkstepInformation.FinishAction
        {
            get { return base.FinishAction; }
            set { base.FinishAction = value; }
        }

        DateTime? IWorkstepInformation.AbsoluteExpiryDate
        {
            get { return base.AbsoluteExpiryDate; }
            set { base.AbsoluteExpiryDate = value; }
        }

        /// <summary>
        /// Delegates to the base class, so the interface returns whatever the base derives from its
        /// logging meta information.
        /// </summary>
        string IWorkstepInformation.EnvelopeIdFromLoggingMetaInfo()
        {
            return base.EnvelopeIdFromLoggingMetaInfo();
        }
    }

    /// <summary>
    /// Container for two lists of changes, written as one element inside the status output.
    /// </summary>
    public class WorkstepModifications : ConfigElement
    {
        public const string XmlRoot = "WorkstepModifications";

        /// <summary>
        /// Both lists start empty, so AppendToDocument can iterate them without null checks on a
        /// fresh instance.
        /// </summary>
        public WorkstepModifications()
        {
            this.Modifications = new List<Modification>();
            ModificationDataItems = new List<Types.Modifications.ModificationData>();
        }

        /// <summary>
        /// Chains to the default constructor first so the lists exist even when the element is
        /// null.
        /// </summary>
        public WorkstepModifications(XElement root)
            : this()
        {
            if (root != null)
            {
                // Modification entries whose parsing returns null are dropped.
                foreach (XElement modificationData in root.Elements(Modification.XmlRoot))
                {
                    Modification modification = Modification.FromXElement(modificationData);
                    if (modification != null)
                    {
                        this.Modifications.Add(modification);
                    }
                }

                // Unlike the loop above, every ModificationData element is added without a null
                // check.
                foreach (XElement modificationData in root.Elements(Types.Modifications.ModificationData.XmlRoot))
                {
                    ModificationDataItems.Add(new Types.Modifications.ModificationData(modificationData));
                }
            }
        }

        public List<Modification> Modifications { get; set; }

        /// <summary>
        /// Modifications that happened to the envelope
        /// </summary>
        public List<Types.Modifications.ModificationData> ModificationDataItems { get; set; }

        /// <summary>
        /// Writes ModificationData items before Modification items; reading selects each kind by
        /// element name, so this order does not change what is read back.
        /// </summary>
        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("(optional) modifications that happened to the envelope");
            }

            writer.WriteStartElement(XmlRoot);
            foreach (var modificationData in this.ModificationDataItems)
            {
                modificationData.AppendToDocument(writer, outputDefinition);
            }
            foreach (var modification in this.Modifications)
            {
                modification.AppendToDocument(writer, outputDefinition);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Never returns null: a missing element gives an instance with two empty lists.
        /// </summary>
        internal static WorkstepModifications FromXElement(XElement root)
        {
            if (root != null)
            {
                return new WorkstepModifications(root);
            }

            return new WorkstepModifications();
        }
    }

    public partial class WorkstepStatus : ConfigElement
    {
        /// <summary>
        /// Parsed case-insensitively from the agreement element; anything unparsable becomes
        /// Unread.
        /// </summary>
        public enum AgreementState
        {
            Unread,
            Accepted,
            Declined
        }

        public const string XmlRoot = "workstepStatus";
        /// <summary>
        /// Plain counters, flags and texts backing the properties below; they keep their defaults
        /// of 0, false or null unless set.
        /// </summary>
        private int _appliedSignatures;
        private int _appliedAttachments;
        private int _totalNumberOfSignature;
        private int _appendedDocuments;
        private int _appliedFreeHandAnnotations;
        private int _appliedPictureAnnotations;
        private int _appliedTextAnnotations;
        private int _filledFormGroups;
        private int _unsignedFields;
        private bool _finished;
        private bool _rejected;
        private string _rejectType;
        private string _rejectMessage;
        private string _rejectAdditionalInformation;
        private string _errorOnRedirection;
        private List<string> _documentIds;
        private WorkstepModifications _workstepModifications;
        private AgreementState _agreement;
        private string _agreementDeclinedMessage;
        /// <summary>
        /// contains a list of Included revocation Informations, that the http Revocation Provider failed to obtain, during verification
        /// </summary>
        private List<string> _includeRevocationInformationsFailed;
        private List<SignatureWithNegativeVerificationResult> _signaturesWithNegativeVerificationResult;
        private List<SignatureNotVerified> _signaturesNotVerified;

        private bool _isAudittrailEnabled;
        /// <summary>
        /// Public field rather than a property; FromXElement reads it with a default of false.
        /// </summary>
        public bool PolicyAndValidityChecksDisabled;

        /// <summary>
        /// All lists are created here so FromXElement can add to them directly and callers get
        /// empty rather than null lists.
        /// </summary>
        public WorkstepStatus()
        {
            this.WorkstepModifications = new WorkstepModifications();
            IncludeRevocationInformationFailed = new List<string>();
            SignaturesWithNegativeVerificationResult = new List<SignatureWithNegativeVerificationResult>();
            SignaturesNotVerified = new List<SignatureNotVerified>();
            DocumentIds = new List<string>();
        }

        public int AppliedSignatures
        {
            get { return _appliedSignatures; }
            set => _appliedSignatures = value;
        }

        public int AppliedAttachments
        {
            get { return _appliedAttachments; }
            set => _appliedAttachments = value;
        }

        public int TotalNumberOfSignature
        {
            get { return _totalNumberOfSignature; }
            set => _totalNumberOfSignature = value;
        }

        public int AppendedDocuments
        {
            get { return _appendedDocuments; }
            set => _appendedDocuments = value;
        }

        public int AppliedFreeHandAnnotations
        {
            get { return _appliedFreeHandAnnotations; }
            set => _appliedFreeHandAnnotations = value;
        }

        public int AppliedPictureAnnotations
        {
            get { return _appliedPictureAnnotations; }
            set => _appliedPictureAnnotations = value;
        }

        public int AppliedTextAnnotations
        {
            get { return _appliedTextAnnotations; }
            set => _appliedTextAnnotations = value;
        }

        public int FilledFormGroups
        {
            get { return _filledFormGroups; }
            set => _filledFormGroups = value;
        }

        public int UnsignedFields
        {
            get { return _unsignedFields; }
            set => _unsignedFields = value;
        }

        public bool Finished
        {
            get { return _finished; }
            set => _finished = value;
        }

        public bool Rejected
        {
            get { return _rejected; }
            set => _rejected = value;
        }

        public string RejectType
        {
            get { return _rejectType; }
            set => _rejectType = value;
        }

        public string RejectMessage
        {
            get { return _rejectMessage; }
            set => _rejectMessage = value;
        }

        public string RejectAdditionalInformation
        {
            get { return _rejectAdditionalInformation; }
            set => _rejectAdditionalInformation = value;
        }

        public string ErrorOnRedirection
        {
            get { return _errorOnRedirection; }
            set => _errorOnRedirection = value;
        }

        public List<string> DocumentIds
        {
            get { return _documentIds; }
            set => _documentIds = value;
        }

        public WorkstepModifications WorkstepModifications
        {
            get { return _workstepModifications; }
            set => _workstepModifications = value;
        }

        public AgreementState AgreementAccepted
        {
            get { return _agreement; }
            set => _agreement = value;
        }

        public string AgreementDeclinedMessage
        {
            get { return _agreementDeclinedMessage; }
            set => _agreementDeclinedMessage = value;
        }

        /// <summary>
        /// contains a list of Included revocation Informations, that the http Revocation Provider failed to obtain, during verification
        /// </summary>
        public List<string> IncludeRevocationInformationFailed
        {
            get { return _includeRevocationInformationsFailed; }
            set => _includeRevocationInformationsFailed = value;
        }

        public List<SignatureWithNegativeVerificationResult> SignaturesWithNegativeVerificationResult
        {
            get { return _signaturesWithNegativeVerificationResult; }
            set => _signaturesWithNegativeVerificationResult = value;
        }

        public List<SignatureNotVerified> SignaturesNotVerified
        {
            get { return _signaturesNotVerified; }
            set => _signaturesNotVerified = value;
        }

        public bool IsAudittrailEnabled
        {
            get { return _isAudittrailEnabled; }
            set => _isAudittrailEnabled = value;
        }

        /// <summary>
        /// True as soon as either flag is set; both may be true at once.
        /// </summary>
        public bool IsFinishedOrRejected()
        {
            return Finished || Rejected;
        }

        /// <summary>
        /// Wraps the inner elements in the workstepStatus element, with the optional comment placed
        /// before it.
        /// </summary>
        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment(
                    "Describes the current status of the client with the 'workflow information'");
            }
            writer.WriteStartElement(XmlRoot);
            this.AppendInnerElementsToDocument(writer, outputDefinition);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Returns null for a missing element instead of an empty status; callers must handle that
        /// result.
        /// </summary>
        public static WorkstepStatus FromXElement(XElement root)
        {
            if (root == null)
            {
                return null;
            }

            string sTmp = XmlUtils.GetValue(root, AgreementAcceptedXmlRoot, String.Empty);
            AgreementState agreementState;

            // Enum.TryParse ignores case, so "accepted" gives Accepted and "Yes" falls back to
            // Unread; it also accepts numeric text, so "1" gives Accepted.
            if (string.IsNullOrWhiteSpace(sTmp) || !Enum.TryParse(sTmp, true, out agreementState))
            {
                agreementState = AgreementState.Unread;
            }

            // Counters read through the element-based overload are given 0 as their fallback;
            // string fields fall back to an empty string except RejectAdditionalInformation, which
            // falls back to null.
            var status = new WorkstepStatus
            {
                AppliedSignatures = XmlUtils.GetIntValue(root, AppliedSignaturesXmlRoot, null),
                AppliedAttachments = XmlUtils.GetIntValue(root, AppliedAttachmentsXmlRoot, null),
                AppendedDocuments = XmlUtils.GetIntValue(root, AppendedDocumentsXmlRoot, null),
                AppliedPictureAnnotations = XmlUtils.GetIntValue(root
                        .Element(AppliedPictureAnnotationsXmlRoot), 0),
                AppliedFreeHandAnnotations = XmlUtils.GetIntValue(root
                        .Element(AppliedFreeHandAnnotationsXmlRoot), 0),
                AppliedTextAnnotations = XmlUtils.GetIntValue(root
                        .Element(AppliedTextAnnotationsXmlRoot), 0),
                FilledFormGroups = XmlUtils.GetIntValue(root
                        .Element(FilledFormGroupsXmlRoot), 0),
                UnsignedFields = XmlUtils.GetIntValue(root, UnsignedFieldsXmlRoot, null),
                Finished = XmlUtils.GetBoolValue(root, FinishedXmlRoot, null),
                Rejected = XmlUtils.GetBoolValue(root, RejectedXmlRoot, null),
                RejectAdditionalInformation = XmlUtils.GetValue(root, RejectAdditionalInformationXmlRoot, (string)null),
                RejectMessage = XmlUtils.GetValue(root, RejectMessageXmlRoot, String.Empty),
                ErrorOnRedirection = XmlUtils.GetValue(root, ErrorOnRedirectionXmlRoot, String.Empty),
                TotalNumberOfSignature = XmlUtils.GetIntValue(root
                        .Element(TotalNumberOfSignatureXmlRoot), 0),
                WorkstepModifications = WorkstepModifications.FromXElement(root.Element(WorkstepModifications.XmlRoot)),
                AgreementAccepted = agreementState,
                AgreementDeclinedMessage = XmlUtils.GetValue(root
                        , AgreementDeclinedMessageXmlRoot, String.Empty),
                PolicyAndValidityChecksDisabled = XmlUtils.GetBoolValue(root, PolicyAndValidityChecksDisabledXmlRoot, false),
                IsAudittrailEnabled = XmlUtils.GetBoolValue(root, AudittrailEnabledXmlRoot, false)
            };

            // Each DocumentId child of the DocumentIds container adds its text in document order;
            // without the container the list stays empty.
            var docIds = root.Element(DocumentIdsXmlRoot);
            if (docIds != null)
            {
                foreach (XElement current in docIds.Elements(DocumentIdXmlRoot))
                {
                    status.DocumentIds.Add(current.Value);
                }
            }

            // RejectType is set only for rejected steps and otherwise stays null.
            if (status.Rejected)
            {
                //fallback value for older server versions
                status.RejectType = default(Enums.RejectType).ToString();

                //if the attribute cannot be parsed to a reject type, the fallback value is kept
                string RejectTypeStr = XmlUtils.GetAttributeValue(root.Element(RejectedXmlRoot), "rejectType", null);
                if (!string.IsNullOrWhiteSpace(RejectTypeStr))
                {
                    Enums.RejectType rejectType;
                    // Case-insensitive, and the stored text is the enum's own name, e.g. an
                    // attribute "timeout" would be stored in the enum member's spelling.
                    if (Enum.TryParse(RejectTypeStr, true, out rejectType))
                    {
                        status.RejectType = rejectType.ToString();
                    }

                }
            }

            //Include revocation informations failed
            {
                // Each child element's text becomes one entry; a missing container leaves the list
                // empty.
                XElement includeRevocationInformationFailedRoot = root.Element(IncludeRevocationInformationFailedRoot);
                if (includeRevocationInformationFailedRoot != null)
                {
                    foreach (XElement includeRevokationInformationFailed in includeRevocationInformationFailedRoot.Elements(IncludeRevocationInformationRoot))
                    {
                        status.IncludeRevocationInformationFailed.Add(includeRevokationInformationFailed.Value);
                    }
                }
            }

            //SignaturesWithNegativeVerificationResult
            {
                XElement signaturesRoot = root.Element(SignaturesWithNegativeVerificationResultRoot);
                if (signaturesRoot != null)
                {
                    foreach (XElement signatureElement in signaturesRoot.Elements(SignatureWithNegativeVerificationResult.XmlRoot))
                    {
                        // Entries whose parsing returns null are skipped, so the list holds only
                        // parsed signatures.
                        var signature = SignatureWithNegativeVerificationResult.FromXElement(signatureElement);
                        if (signature != null)
                        {
                            status.SignaturesWithNegativeVerificationResult.Add(signature);
                        }
                    }
                }
            }
            {
                // Same pattern as the block above, for signatures listed as not verified.
                XElement signaturesRoot = root.Element(SignaturesNotVerifiedRoot);
                if (signaturesRoot != null)
                {
                    foreach (XElement signatureElement in signaturesRoot.Elements(SignatureNotVerified.XmlRoot))
                    {
                        var signature = SignatureNotVerified.FromXElement(signatureElement);
                        if (signature != null)
                        {
                            status.SignaturesNotVerified.Add(signature);
                        }
                    }
                }
            }

            // The status has all its lists in place even when none of the optional containers were
            // present.
            return status;
        }
    }
}
