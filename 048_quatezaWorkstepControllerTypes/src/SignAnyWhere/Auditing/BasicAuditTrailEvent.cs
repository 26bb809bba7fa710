/*
 * Records one audit-trail event together with the signer's client context and converts it to and
 * from XML. The client context covers host address, user agent, language, geolocation, signature
 * image, custom signer, resources, generation meta info and request headers. Callers build the
 * event either from a TransactionInformation or from the individual values. AppendToDocument then
 * writes the base event's elements followed by these extra elements inside an EL_ROOT element.
 * InternalFromXElement is the reverse path: it fills a blank instance, first through the base
 * class and then from the child elements written here. The invalid marker on the host address is
 * not read back; it is recomputed from the restored header list each time the event is written.
 */
using Quatevio.Ssp.Common.QuatevioException;
using Quatevio.Ssp.Common.Log;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using quateza.WorkstepController.Types.Auditing;
using static quateza.WorkstepController.Types.Enums;
using quateza.WorkstepController.Types.Log;
using quateza.Sdk.Utilities;

namespace quateza.WorkstepController.Types.SignAnywhere.Auditing
{
    public partial class BasicAuditTrailEvent : GeneralAuditTrailEvent
    {
      

        /// <summary>
        /// Compared with ordinal, case-sensitive string equality against RequestHeaderFields keys,
        /// so a header stored as "x-forwarded-for" does not trigger host-address validation.
        /// </summary>
        public static readonly string XForwardForHeaderKey = "X-Forwarded-For";

        private string userHostAddress;
        private string userAgent;
        private string usedLanguage;
        private string geolocationLatitude;
        private string geolocationLongitude;
        private string geolocationCity;
        private string geolocationErrorState;
        private string geolocationAccuracy;
        private string signatureImage;
        private AuditTrailGenerationMetaInfo auditTrailMetaInfo;

        /// <summary>
        /// Starts as an empty list so an instance made by the protected constructor, as in
        /// InternalFromXElement, can have resources added without a null check.
        /// </summary>
        private List<AuditTrailResource> resources = new List<AuditTrailResource>();
        private string customSigner;
        /// <summary>
        /// Stays null when no headers were supplied or none were deserialized;
        /// UserHostAddressValidationFailed and the XML writer both treat null as having no headers.
        /// </summary>
        private IList<KeyValuePair<string, string>> requestHeaderFields;

        /// <summary>
        /// Used by InternalFromXElement, which assigns every member through the property setters
        /// after creation.
        /// </summary>
        protected BasicAuditTrailEvent()
        {
        }

        /// <summary>
        /// Unpacks the IP address, user agent, geolocation values, language and audit-trail header
        /// list from transactionInformation, which must not be null because its members are read
        /// before the chained constructor runs.
        /// </summary>
        public BasicAuditTrailEvent(string source, string eventType, string description,
            TransactionInformation transactionInformation, string signatureImage, IList<int> docRefNumbers) :
            this(source, eventType, description, transactionInformation.IpAddress,
                transactionInformation.UserAgent, transactionInformation.GeolocationLatitude,
                transactionInformation.GeolocationLongitude, transactionInformation.GeolocationCity,
                transactionInformation.GeolocationErrorState, transactionInformation.GeolocationAccuracy,
                transactionInformation.UsedLanguage, signatureImage, docRefNumbers,
                transactionInformation.RequestHeaderFieldsForAuditTrail)
        {
        }

        public BasicAuditTrailEvent(string source, string eventType, string description, string userHostAddress,
            string userAgent, string latitude, string longitude, string city, string errorState,
            string accuracy, string usedLanguage, string signatureImage, IList<int> docRefNumbers,
            IList<KeyValuePair<string, string>> requestHeaderFields) : base(source, eventType, description,
            docRefNumbers)
        {
            UserHostAddress = userHostAddress;

            GeolocationLatitude = latitude;
            GeolocationLongitude = longitude;
            // The city is stored only when neither coordinate is exactly string.Empty; a null
            // coordinate passes this test, so latitude null with longitude "48.2" still keeps the
            // city.
            if (latitude != string.Empty && longitude != string.Empty)
            {
                GeolocationCity = city;
            }

            UserAgent = userAgent;
            GeolocationErrorState = errorState;
            GeolocationAccuracy = accuracy;
            UsedLanguage = usedLanguage;
            SignatureImage = signatureImage;

            // Replaces the field-initializer list with a fresh empty list; resources are added
            // later through the Resources property.
            Resources = new List<AuditTrailResource>();
            // A null docRefNumbers becomes an empty list, so readers of DocRefNumbers get an empty
            // list instead of null.
            DocRefNumbers = docRefNumbers ?? new List<int>();

            RequestHeaderFields = requestHeaderFields;
        }

        public string UserHostAddress
        {
            get => userHostAddress;
            protected set => userHostAddress = value;
        }

        /// <summary>
        /// True only when an X-Forwarded-For header was recorded and NetworkUtilities rejects
        /// UserHostAddress as a host name from that header; with no headers, or headers without
        /// that key, the address is never flagged. It is evaluated on each read, so changing
        /// RequestHeaderFields changes the result.
        /// </summary>
        public bool UserHostAddressValidationFailed
        {
            get
            {
                if (RequestHeaderFields != null)
                {
                    if (RequestHeaderFields.Any(r =>
                            !string.IsNullOrEmpty(r.Key) && r.Key.Equals(XForwardForHeaderKey)))
                    {
                        return (!quateza.Sdk.Web.Utilities.NetworkUtilities.IsValidHostNameFromXForwardedFor(UserHostAddress));
                    }
                }

                return false;
            }
        }

        public string UserAgent
        {
            get => userAgent;
            protected set => userAgent = value;
        }

        public string UsedLanguage
        {
            get => usedLanguage;
            protected set => usedLanguage = value;
        }

        public string GeolocationLatitude
        {
            get => geolocationLatitude;
            protected set => geolocationLatitude = value;
        }

        public string GeolocationLongitude
        {
            get => geolocationLongitude;
            protected set => geolocationLongitude = value;
        }

        /// <summary>
        /// Unlike the other geolocation properties, the city has a public setter and can be changed
        /// after construction.
        /// </summary>
        public string GeolocationCity
        {
            get => geolocationCity;
            set => geolocationCity = value;
        }

        public string GeolocationErrorState
        {
            get => geolocationErrorState;
            protected set => geolocationErrorState = value;
        }

        public string GeolocationAccuracy
        {
            get => geolocationAccuracy;
            protected set => geolocationAccuracy = value;
        }

        public string SignatureImage
        {
            get => signatureImage;
            protected set => signatureImage = value;
        }

        public AuditTrailGenerationMetaInfo AuditTrailGenerationMetaInfo
        {
            get => auditTrailMetaInfo;
            set => auditTrailMetaInfo = value;
        }

        public List<AuditTrailResource> Resources
        {
            get => resources;
            // Assigning null yields an empty list, so the resource loop in
            // AppendInnerElementsToDocument can iterate without a null check.
            set => resources = value ?? new List<AuditTrailResource>();
        }

        public string CustomSigner
        {
            get => customSigner;
            set => customSigner = value;
        }

        public IList<KeyValuePair<string, string>> RequestHeaderFields
        {
            get => requestHeaderFields;
            set => requestHeaderFields = value;
        }

        /// <summary>
        /// Writes the base event's elements first, then geolocation, host address, user agent,
        /// language, signature image, custom signer, meta info, resources and headers;
        /// InternalFromXElement looks them up by element name rather than by position.
        /// </summary>
        protected override void AppendInnerElementsToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            base.AppendInnerElementsToDocument(writer, outputDefinition);

            XmlUtils.WriteElement(writer, BasicAuditTrailEvent.EL_GEOLOCATION_LATITUDE, GeolocationLatitude);
            XmlUtils.WriteElement(writer, BasicAuditTrailEvent.EL_GEOLOCATION_LONGITUDE, GeolocationLongitude);
            XmlUtils.WriteElement(writer, BasicAuditTrailEvent.EL_GEOLOCATION_CITY, GeolocationCity);
            XmlUtils.WriteElement(writer, BasicAuditTrailEvent.EL_GEOLOCATION_ACCURACY, GeolocationAccuracy);
            XmlUtils.WriteElement(writer, BasicAuditTrailEvent.EL_GEOLOCATION_ERROR_STATE, GeolocationErrorState);

            // The host address is written by hand instead of through XmlUtils.WriteElement because
            // it may carry an attribute, and the attribute must come before WriteString, since an
            // XmlWriter cannot add attributes once element content has started.
            writer.WriteStartElement(BasicAuditTrailEvent.EL_USER_HOST_ADDRESS);
            if (this.UserHostAddressValidationFailed)
            {
                writer.WriteAttributeString(BasicAuditTrailEvent.ATTR_INVALID, "invalid");
            }

            writer.WriteString(UserHostAddress);
            writer.WriteEndElement();

            XmlUtils.WriteElement(writer, BasicAuditTrailEvent.EL_USER_AGENT, UserAgent);
            XmlUtils.WriteElement(writer, BasicAuditTrailEvent.EL_USED_LANGUAGE, UsedLanguage);

            XmlUtils.WriteElement(writer, BasicAuditTrailEvent.EL_SIGNATURE_IMAGE, SignatureImage);
            XmlUtils.WriteElement(writer, BasicAuditTrailEvent.EL_CUSTOM_SIGNER, CustomSigner);

            // Meta info is optional and skipped when null; each resource writes its own element.
            AuditTrailGenerationMetaInfo?.AppendToDocument(writer, outputDefinition);

            foreach (var resource in Resources)
            {
                resource.AppendToDocument(writer, outputDefinition);
            }

            // The header block is omitted for a null or empty list, so an empty list comes back as
            // null after a round trip.
            if (RequestHeaderFields != null && RequestHeaderFields.Count > 0)
            {
                writer.WriteStartElement(EL_REQUEST_HEADER_FIELDS);
                foreach (var header in RequestHeaderFields)
                {
                    writer.WriteStartElement(EL_HEADER_FIELD);
                    // Each header becomes one element with its name in an attribute and its value
                    // as text; repeated names are written as separate elements and read back in
                    // the same order.
                    writer.WriteAttributeString(ATTR_NAME, header.Key);
                    writer.WriteString(header.Value);
                    writer.WriteEndElement();
                }

                writer.WriteEndElement();
            }
        }


        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            // Wraps the inner elements in the EL_ROOT element; the caller owns the surrounding
            // document.
            writer.WriteStartElement(BasicAuditTrailEvent.EL_ROOT);
            AppendInnerElementsToDocument(writer, outputDefinition);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Sets the inner members of the <see cref="BasicAuditTrailEvent"/> instance using the <paramref name="root"/> element.
        /// This only exists for re-using the methods in inherited classes with different xml tags.
        /// </summary>
        /// <param name="root">An <see cref="XElement"/> that points to the event's root element.</param>
        public static BasicAuditTrailEvent InternalFromXElement(
            XElement root)
        {
            // Built with the protected constructor, so Resources starts as an empty list and
            // RequestHeaderFields as null until matching elements are found.
            BasicAuditTrailEvent result = new BasicAuditTrailEvent();

            var geoLat = XmlUtils.GetValue(root, BasicAuditTrailEvent.EL_GEOLOCATION_LATITUDE, false);
            var geoLong = XmlUtils.GetValue(root, BasicAuditTrailEvent.EL_GEOLOCATION_LONGITUDE, false);
            var geoCity = XmlUtils.GetValue(root, BasicAuditTrailEvent.EL_GEOLOCATION_CITY, false);
            var geoAccuracy = XmlUtils.GetValue(root, BasicAuditTrailEvent.EL_GEOLOCATION_ACCURACY, false);
            var geoErrorState = XmlUtils.GetValue(root, BasicAuditTrailEvent.EL_GEOLOCATION_ERROR_STATE, false);
            var userAgent = XmlUtils.GetValue(root, BasicAuditTrailEvent.EL_USER_AGENT, false);
            var usedLanguage = XmlUtils.GetValue(root, BasicAuditTrailEvent.EL_USED_LANGUAGE, false);
            var sigImage = XmlUtils.GetValue(root, BasicAuditTrailEvent.EL_SIGNATURE_IMAGE, false);
            var customSigner = XmlUtils.GetValue(root, BasicAuditTrailEvent.EL_CUSTOM_SIGNER, true);
            var metaInfo = root.Element(AuditTrailGenerationMetaInfo.EL_ROOT);

            // Lets the base class fill its own members from the same root before the values read
            // above are assigned.
            GeneralAuditTrailEvent.InternalFromXElement(result, root);

            var ipStr = XmlUtils.GetValue(root, EL_USER_HOST_ADDRESS, string.Empty);
            result.UserHostAddress = ipStr;

            result.UserAgent = userAgent;

            result.GeolocationLatitude = geoLat;
            result.GeolocationLongitude = geoLong;
            result.GeolocationCity = geoCity;
            result.GeolocationErrorState = geoErrorState;
            result.GeolocationAccuracy = geoAccuracy;
            result.UsedLanguage = usedLanguage;
            result.SignatureImage = sigImage;
            result.CustomSigner = customSigner;

            // Meta info is recreated only when its element exists; otherwise the property stays
            // null and is not written again.
            if (metaInfo != null)
            {
                result.AuditTrailGenerationMetaInfo = new AuditTrailGenerationMetaInfo(metaInfo);
            }

            // Every child with the resource root name becomes one AuditTrailResource, in document
            // order.
            foreach (var r in root.Elements(AuditTrailResource.EL_ROOT))
            {
                result.Resources.Add(new AuditTrailResource(r));
            }

            var allHeaders = root.Element(EL_REQUEST_HEADER_FIELDS);

            // The header list is created whenever the wrapper element exists, even with no header
            // children, in which case it is empty; UserHostAddressValidationFailed then depends on
            // these restored headers.
            if (allHeaders != null)
            {
                result.RequestHeaderFields = new List<KeyValuePair<string, string>>();
                var headerFields = allHeaders.Elements(EL_HEADER_FIELD);
                foreach (var fields in headerFields)
                {
                    // Each header's name comes from its name attribute and its value from the
                    // element text.
                    result.RequestHeaderFields.Add(new KeyValuePair<string, string>(
                        XmlUtils.GetAttributeValue(fields, ATTR_NAME), fields.Value));
                }
            }

            return result;
        }
    }
}
