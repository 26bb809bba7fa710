using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;
using quateza.WorkstepController.Types.SignAnywhere.Auditing;

namespace quateza.WorkstepController.Types.Auditing
{
    /// <summary>
    /// This is the class that represents one externally occured audit trail event
    /// </summary>
    public class ExternalAuditTrailEvent : BasicAuditTrailEvent
    {
        /// <summary>
        /// The xml root name of this element.
        /// </summary>
        public const string XmlRoot = nameof(ExternalAuditTrailEvent);

        /// <summary>
        /// The xml tag of the property NameOfExternalSystem.
        /// </summary>
        public const string XmlNameOfExternalSystem = nameof(NameOfExternalSystem);

        /// <summary>
        /// The xml tag of the property ProvidedByClient.
        /// </summary>
        public const string XmlProvidedByClient = nameof(ProvidedByClient);

        private readonly string nameOfExternalSystem;
        private readonly bool providedByClient;

        #region constructors
        /// <summary>
        /// Constructor that creates instance with ExternalEventType and default CertificateData
        /// </summary>
        /// <param name="nameOfExternalSystem">See <see cref="NameOfExternalSystem"/></param>
        /// <param name="providedByClient">See <see cref="ProvidedByClient"/></param>
        /// <param name="eventType">See <see cref="BasicAuditTrailEvent.EventType"/></param>
        /// <param name="description">See <see cref="BasicAuditTrailEvent.Description"/></param>
        /// <param name="userHostAddress">See <see cref="BasicAuditTrailEvent.UserHostAddress"/></param>
        /// <param name="usedLanguage">See <see cref="BasicAuditTrailEvent.UsedLanguage"/></param>
        /// <param name="docRefNumbers">See <see cref="BasicAuditTrailEvent.DocRefNumbers"/></param>
        /// <param name="requestHeaderFields">representing the HTTP-Request header fields</param>
        public ExternalAuditTrailEvent(
            string nameOfExternalSystem,
            bool providedByClient,
            string eventType,
            string description,
            string userHostAddress,
            string usedLanguage = null,
            IList<int> docRefNumbers = null,
            IList<KeyValuePair<string, string>> requestHeaderFields = null)
            : this(nameOfExternalSystem, providedByClient, eventType, description, userHostAddress, string.Empty, string.Empty, string.Empty, AuditTrailConstants.GeoLocationOptionAndErrorStateNone, string.Empty, string.Empty, usedLanguage, docRefNumbers, requestHeaderFields)
        {
        }

        /// <summary>
        /// Constructor to create ExternalAuditTrailEvent with ALL CertificateData.
        /// </summary>
        /// <param name="nameOfExternalSystem">See <see cref="NameOfExternalSystem"/></param>
        /// <param name="providedByClient">See <see cref="ProvidedByClient"/></param>
        /// <param name="eventType">See <see cref="BasicAuditTrailEvent.EventType"/></param>
        /// <param name="description">See <see cref="BasicAuditTrailEvent.Description"/></param>
        /// <param name="userHostAddress">See <see cref="BasicAuditTrailEvent.UserHostAddress"/></param>
        /// <param name="longitude">See <see cref="BasicAuditTrailEvent.GeolocationLongitude"/></param>
        /// <param name="latitude">See <see cref="BasicAuditTrailEvent.GeolocationLatitude"/></param>
        /// <param name="city">See <see cref="BasicAuditTrailEvent.GeolocationCity"/></param>
        /// <param name="geoLocationErrorState">See <see cref="BasicAuditTrailEvent.GeolocationErrorState"/></param>
        /// <param name="userAgent">See <see cref="BasicAuditTrailEvent.UserAgent"/></param>
        /// <param name="accuracy">See <see cref="BasicAuditTrailEvent.GeolocationAccuracy"/></param>
        /// <param name="usedLanguage">See <see cref="BasicAuditTrailEvent.UsedLanguage"/></param>
        /// <param name="docRefNumbers">See <see cref="BasicAuditTrailEvent.DocRefNumbers"/></param>
        /// <param name="requestHeaderFields">representing the HTTP-Request header fields</param>
        public ExternalAuditTrailEvent(
            string nameOfExternalSystem,
            bool providedByClient,
            string eventType,
            string description,
            string userHostAddress,
            string longitude,
            string latitude,
            string city,
            string geoLocationErrorState,
            string userAgent,
            string accuracy,
            string usedLanguage,
            IList<int> docRefNumbers = null,
            IList<KeyValuePair<string, string>> requestHeaderFields = null)
            : base(AuditTrailConstants.SourceExternal, eventType, description, userHostAddress, userAgent,
                latitude, longitude, city, geoLocationErrorState, accuracy, usedLanguage, string.Empty, docRefNumbers,
                requestHeaderFields)
        {
            // Only the name of the external system and the client flag are held here; every other
            // value, including the source, is passed on to the base constructor.
            this.nameOfExternalSystem = nameOfExternalSystem;
            this.providedByClient = providedByClient;
        }

        /// <summary>
        /// Constructor that accepts externally provided basic audit trail event.
        /// </summary>
        /// <param name="nameOfExternalSystem">See <see cref="NameOfExternalSystem"/></param>
        /// <param name="providedByClient">See <see cref="ProvidedByClient"/></param>
        /// <param name="basicAuditTrailEvent">Basic audit trail event to be used to create external audit trail event.</param>
        public ExternalAuditTrailEvent(string nameOfExternalSystem, bool providedByClient,
            BasicAuditTrailEvent basicAuditTrailEvent)
            : this(nameOfExternalSystem, providedByClient, basicAuditTrailEvent.EventType,
                basicAuditTrailEvent.Description, basicAuditTrailEvent.UserHostAddress,
                basicAuditTrailEvent.GeolocationLongitude, basicAuditTrailEvent.GeolocationLatitude,
                basicAuditTrailEvent.GeolocationCity, basicAuditTrailEvent.GeolocationErrorState,
                basicAuditTrailEvent.UserAgent, basicAuditTrailEvent.GeolocationAccuracy,
                basicAuditTrailEvent.UsedLanguage, basicAuditTrailEvent.DocRefNumbers, basicAuditTrailEvent.RequestHeaderFields)
        {
        }
        #endregion

        #region public properties
        /// <summary>
        /// Name of external system from which the audit trail event was created.
        /// </summary>
        public string NameOfExternalSystem
        {
            get { return nameOfExternalSystem; }
        }

        /// <summary>
        /// Identifies, whether the event was created internally by the portal, or provided by the external system (client), using the <see cref="ExternalAuditTrailEvent"/>
        /// web service call.
        /// </summary>
        public bool ProvidedByClient
        {
            get { return providedByClient; }
        }
        #endregion

        #region overrides
        /// <summary>
        /// Appends this instance to the output XML document writer.
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="outputDefinition">The output definition.</param>
        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            // The element is named after this class rather than the base root name, because
            // GeneralAuditTrailEvent.FromXElement picks the parser by the element's local name.
            // Writing the base name here would read the event back as a plain
            // BasicAuditTrailEvent.
            writer.WriteStartElement(XmlRoot);
            AppendInnerElementsToDocument(writer, outputDefinition);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Appends the inner elements to document.
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="outputDefinition">The output definition.</param>
        protected override void AppendInnerElementsToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            // The base elements are written first, then the two external fields. Readers look
            // these up by name, so the order only matters to anyone comparing the raw XML.
            base.AppendInnerElementsToDocument(writer, outputDefinition);
            XmlUtils.WriteElement(writer, XmlNameOfExternalSystem, NameOfExternalSystem);
            XmlUtils.WriteElement(writer, XmlProvidedByClient, ProvidedByClient);
        }
        #endregion

        /// <summary>
        /// Internal from xelement.
        /// </summary>
        /// <param name="root">The root.</param>
        /// <returns></returns>
        /// <exception cref="quateza.WorkstepController.Types.Exceptions.GeneralWorkstepException">Error while parsing audit trail event</exception>
        public static ExternalAuditTrailEvent InternalFromXElement(XElement root)
        {
            // A null element yields null rather than an exception, the same as the other
            // FromXElement methods.
            if (root == null) return null;

            // The shared fields are parsed first. That call can throw GeneralWorkstepException
            // when the DateTime attribute is missing.
            var basicAuditTrailEvent = BasicAuditTrailEvent.InternalFromXElement(root);

            // The copying constructor passes through a constructor that gets a fresh timestamp, so
            // the parsed DateTime has to be set again in the initializer. The Source is also
            // forced to external, whatever the XML attribute held.
            var externalAuditTrailEvent = new ExternalAuditTrailEvent(
                XmlUtils.GetValue(root, XmlNameOfExternalSystem, false),
                XmlUtils.GetBoolValue(root, XmlProvidedByClient, false),
                basicAuditTrailEvent)
            {
                DateTime = basicAuditTrailEvent.DateTime,
                Source = AuditTrailConstants.SourceExternal
            };

            return externalAuditTrailEvent;
        }
    }
}
