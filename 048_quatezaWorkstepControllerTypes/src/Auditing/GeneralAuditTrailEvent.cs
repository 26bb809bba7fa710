using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using quateza.WorkstepController.Types.Exceptions;
using quateza.WorkstepController.Types.Log;
using quateza.WorkstepController.Types.SignAnywhere.Auditing;

namespace quateza.WorkstepController.Types.Auditing
{
    /// <summary>
    /// Base class for CreateSignAnywhereAuditTrailEvent
    /// </summary>
    public abstract class GeneralAuditTrailEvent : ConfigElement
    {
        /// <summary>
        /// The xml root name of the element.
        /// </summary>
        public const string XmlRoot = nameof(BasicAuditTrailEvent);

        /// <summary>
        /// The xml tag of the property EventType
        /// </summary>
        public const string XmlEventType = nameof(EventType);

        /// <summary>
        /// The xml tag of the property Description
        /// </summary>
        public const string XmlDescription = nameof(Description);

        #region constructors
        /// <summary>
        /// Constructor to create an empty auditTrailEvent with only datetime. You can use this if you need an event that is already successfully handled, but should be kept for audit purposes.
        /// </summary>
        protected GeneralAuditTrailEvent()
        {
            // DateTime.MinValue marks an event with no real time. InternalFromXElement treats a
            // parsed MinValue as invalid and throws.
            this.DateTime = DateTime.MinValue;
        }

        /// <summary>
        /// Constructor to create a quick Audit Trail Event.
        /// </summary>
        /// <param name="source">See <see cref="Source"/></param>
        /// <param name="eventType">See <see cref="EventType"/></param>
        /// <param name="description">See <see cref="Description"/></param>
        /// <param name="docRefNumbers">See <see cref="DocRefNumbers"/></param>
        protected GeneralAuditTrailEvent(string source, string eventType, string description, IList<int> docRefNumbers)
        {
            // New events are stamped in UTC at construction. Callers can replace the stamp later
            // through OverrideDateTime.
            this.DateTime = System.DateTime.UtcNow;
            this.Source = source;
            this.EventType = eventType;
            this.Description = description;
            this.DocRefNumbers = docRefNumbers;
        }
     
        /// <summary>
        /// Constructor to create a quick externally provided CreateSignAnywhereAuditTrailEvent auditTrailEvent.
        /// </summary>
        /// <param name="eventType">See <see cref="EventType"/></param>
        /// <param name="description">See <see cref="Description"/></param>
        /// <param name="docRefNumbers">See <see cref="DocRefNumbers"/></param>
        protected GeneralAuditTrailEvent(string eventType, string description, IList<int> docRefNumbers)
            : this(AuditTrailConstants.SourceSignAnywhere, eventType, description, docRefNumbers)
        {
        }
        #endregion


        #region public properties

        private DateTime _dateTime;

        /// <summary>
        /// DateTime is used, to track when the event occurred initially.
        /// </summary>
        public DateTime DateTime
        {
            get { return _dateTime; }
            set { _dateTime = value; }
        }

        private string _source;

        /// <summary>
        /// Source serves as an additional meta data property to track the origin of the auditTrailEvent.
        /// Common sources would be: "SignAnywhere", "Extern", "WorkstepController".
        /// </summary>
        public string Source
        {
            get { return _source; }
            protected set { _source = value; }
        }

        private string _eventType;

        /// <summary>
        /// Event Type is the first part of the actual event. EJ. "Signature“ or "Document Download".
        /// </summary>
        public string EventType
        {
            get { return _eventType; }
            protected set { _eventType = value; }
        }

        private string _description;

        /// <summary>
        /// The Description follows the Event Type. E.g. "Document Signed“ or "Document Downloaded“.
        /// </summary>
        public string Description
        {
            get { return _description; }
            protected set { _description = value; }
        }

        /// <summary>
        /// The list starts out empty rather than null, but the setter and the constructors can
        /// still store null. UseAllDocumentsInWorkstep treats null the same as an empty list.
        /// </summary>
        private IList<int> _docRefNumbers = new List<int>();

        /// <summary>
        /// Addressed docRefNumbers.
        /// DocRefNumber are identifiers for which document or signature.
        /// Those identifiers are created in WorkstepConfiguration. Like: DocumentTitlePages, DocumentSigs.
        /// </summary>
        public IList<int> DocRefNumbers
        {
            get { return _docRefNumbers; }
            set { _docRefNumbers = value; }
        }

        /// <summary>
        /// Gets a value indicating whether all documents in workstep are used.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is effected of all documents within workstep; otherwise, <c>false</c>.
        /// </value>
        public bool UseAllDocumentsInWorkstep
        {
            // A null list, an empty list, or any list containing -1 all mean "every document". For
            // example, [3, -1] counts as all documents.
            get { return DocRefNumbers == null || !DocRefNumbers.Any() || DocRefNumbers.Contains(-1); }
        }
        #endregion

        #region public methods
        /// <summary>
        /// Override the DateTime, which is used, to track when the event occurred initially.
        /// </summary>
        public void OverrideDateTime(DateTime? overrideTime)
        {
            // A null override leaves the current timestamp as it is, so callers can pass an
            // optional value straight through.
            if (overrideTime != null)
                this.DateTime = (DateTime)overrideTime;
        }

        #endregion

        #region overrides
        /// <summary>
        /// Converts this instance to a string.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return base.ToXml(new OutputDefinition());
        }

        /// <summary>
        /// Appends the inner elements to document.
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="outputDefinition">The output definition.</param>
        protected virtual void AppendInnerElementsToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            // DateTime and Source are written as attributes, which the parser reads back with
            // GetAttributeValue. They must stay attributes unless both sides change together.
            XmlUtils.WriteDateTimeAttribute(writer, "DateTime", DateTime);

            writer.WriteAttributeString("Source", Source);

            XmlUtils.WriteElement(writer, XmlEventType, EventType);
            XmlUtils.WriteElement(writer, XmlDescription, Description);

            // The "all documents" case is written as the literal ALL, and any other list as a
            // comma-joined string. For example, [1, 4] is written as "1,4". The ALL literal is
            // what ParseDocRefNumbers checks for.
            XmlUtils.WriteElement(writer, "DocRefNumbers", UseAllDocumentsInWorkstep ? "ALL" : 
                string.Join(",", this.DocRefNumbers?.Select(XmlConvert.ToString)));
        }

        /// <summary>
        /// Appends the audit trail event to a given xml document writer.
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="outputDefinition">The output.</param>
        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            writer.WriteStartElement(XmlRoot);
            AppendInnerElementsToDocument(writer, outputDefinition);
            writer.WriteEndElement();
        }
        #endregion

        /// <summary>
        /// Internals from xelement.
        /// </summary>
        /// <param name="auditTrailEvent">The audit trail event.</param>
        /// <param name="root">The root.</param>
        /// <exception cref="GeneralWorkstepException">ErrorWhileParsingAuditTrailEvent</exception>
        protected static void InternalFromXElement(GeneralAuditTrailEvent auditTrailEvent, XElement root)
        {
            string source = XmlUtils.GetAttributeValue(root, "Source");
            string eventType = XmlUtils.GetValue(root, XmlEventType, false);
            string description = XmlUtils.GetValue(root, XmlDescription, false);
            DateTime dt = XmlUtils.GetAttributeDateTimeValue(root, "DateTime", DateTime.MinValue);

            // DocRefNumbers is assigned before the DateTime check. The event passed in is
            // therefore changed even when parsing then throws.
            auditTrailEvent.DocRefNumbers = ParseDocRefNumbers(root);

            // A missing or unparsable DateTime attribute is treated as a corrupt event, so the
            // method throws instead of returning a partly filled event.
            if (dt != DateTime.MinValue)
            {
                DateTime dateTime = dt;
                auditTrailEvent.Source = source;
                auditTrailEvent.EventType = eventType;
                auditTrailEvent.Description = description;
                auditTrailEvent.DateTime = dateTime;
            }
            else
            {
                throw new GeneralWorkstepException(WscTypesExceptionLogMessage.ErrorWhileParsingAuditTrailEvent);
            }
        }

        /// <summary>
        /// Parses the doc reference numbers.
        /// </summary>
        /// <param name="root">The xml element root.</param>
        /// <returns>A list of the doc reference numbers</returns>
        protected static IList<int> ParseDocRefNumbers(XElement root)
        {
            List<int> result = new List<int>();
            XElement element = root.Element("DocRefNumbers");
            // A missing element or a value starting with ALL gives an empty list, which
            // UseAllDocumentsInWorkstep reads as all documents. For example, "1,,3" splits into
            // [1, 3]. A token that is not a number makes XmlConvert.ToInt32 throw.
            if (element != null && !element.Value.StartsWith("ALL"))
            {
                string[] docRefNumbersSplitted = element.Value.Split("," .ToCharArray(), System.StringSplitOptions.RemoveEmptyEntries);
                result.AddRange(docRefNumbersSplitted.Select(XmlConvert.ToInt32));
            }
            return result;
        }

        /// <summary>
        /// Creates this instance from an XML element
        /// </summary>
        /// <param name="root">XML element.</param>
        /// <returns>A new instance of <see cref="GeneralAuditTrailEvent"/></returns>
        public static GeneralAuditTrailEvent FromXElement(XElement root)
        {
            if (root == null)
                return null;

            // The parser is chosen by the element's local name, so each subclass must write its
            // own class name as its root. An unknown name returns null rather than throwing.
            switch (root.Name.LocalName)
            {
                case nameof(BasicAuditTrailEvent):
                    return BasicAuditTrailEvent.InternalFromXElement(root);
                case nameof(ExternalAuditTrailEvent):
                    return ExternalAuditTrailEvent.InternalFromXElement(root);
                case nameof(CreateSignAnywhereAuditTrailEvent):
                    return CreateSignAnywhereAuditTrailEvent.InternalFromXElement(root);
                default:
                    return null;
            }
        }
    }
}
