/*
 * Audit trail event recording a SignAnywhere request. It adds to the base event's fields: sender
 * and receiver information, agreements, the authentication providers offered, a callback URL and
 * generation metadata. AppendToDocument wraps the base event's inner elements and these extras in
 * the event's own root element. InternalFromXElement rebuilds an event from such an element, then
 * lets the base class's parser fill in its own fields. ToString returns the XML form.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using quateza.WorkstepController.Types.SignAnywhere;

namespace quateza.WorkstepController.Types.Auditing
{
    /// <summary>
    /// quateza.WorkstepController.Types.Auditing.CreateSignAnywhereAuditTrailEvent
    /// </summary>
    public class CreateSignAnywhereAuditTrailEvent : GeneralAuditTrailEvent
    {
        public const string XmlRoot = "CreateSignAnywhereAuditTrailEvent";

        #region ctor

        /// <summary>
        /// The event type and activity are fixed to Process and SignAnywhereRequest; only the
        /// description and the document reference numbers vary. The provider list starts empty
        /// rather than null.
        /// </summary>
        public CreateSignAnywhereAuditTrailEvent(string description, IList<int> docRefNumbers)
            : base(AuditTrailEventType.Process, GeneralAuditActivityType.SignAnywhereRequest,
                description, docRefNumbers)
        {
            AvailableAuthenticationProviders = new List<string>();
        }
        #endregion

		#region properties

		private SenderInformation senderInformation;

        public SenderInformation SenderInformation
        {
            get => senderInformation;
            set => senderInformation = value;
        }

        private ReceiverInformation receiverInformation;

        public ReceiverInformation ReceiverInformation
        {
            get => receiverInformation;
            set => receiverInformation = value;
        }

        private string notificationUrl;

        public string NotificationUrl
        {
            get => notificationUrl;
            set => notificationUrl = value;
        }

        private Agreements agreement;

        public Agreements Agreement
        {
            get => agreement;
            set => agreement = value;
        }

        private IntroTexts introduction;

        public IntroTexts Introduction
        {
            get => introduction;
            set => introduction = value;
        }

        private IList<string> availableAuthenticationProviders;

        public IList<string> AvailableAuthenticationProviders
        {
            get => availableAuthenticationProviders;
            set => availableAuthenticationProviders = value;
        }

        private AuditTrailGenerationMetaInfo auditTrailGenerationMetaInfo;
        public AuditTrailGenerationMetaInfo AuditTrailGenerationMetaInfo
        {
            get => auditTrailGenerationMetaInfo;
            set => auditTrailGenerationMetaInfo = value;
        }
        #endregion

        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            writer.WriteStartElement(XmlRoot);
            AppendInnerElementsToDocument(writer, outputDefinition);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Elements are written in this order: base elements, sender, receiver, agreement,
        /// providers, callback, metadata. Null parts are skipped, and the providers container is
        /// omitted when the list is null or empty.
        /// </summary>
        protected override void AppendInnerElementsToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            base.AppendInnerElementsToDocument(writer, outputDefinition);

            SenderInformation?.AppendToDocument(writer, outputDefinition);
            ReceiverInformation?.AppendToDocument(writer, outputDefinition);
            Agreement?.AppendToDocument(writer, outputDefinition);

            if (AvailableAuthenticationProviders != null && AvailableAuthenticationProviders.Count > 0)
            {
                writer.WriteStartElement(GeneralSignatureRequest.XmlElementAuthenticationsNode);
                foreach (var authProvider in AvailableAuthenticationProviders)
                {
                    XmlUtils.WriteElement(writer, GeneralSignatureRequest.XmlElementAuthenticationNode,
                        authProvider);
                }
                writer.WriteEndElement();
            }

            // A URL that is only whitespace is not written. InternalFromXElement reads a missing
            // callback element as string.Empty.
            if (!string.IsNullOrWhiteSpace(NotificationUrl))
            {
                XmlUtils.WriteElement(writer, GeneralSignatureRequest.XmlElementCallbackNode,
                    NotificationUrl);
            }

            this.AuditTrailGenerationMetaInfo?.AppendToDocument(writer, outputDefinition);
        }

        /// <summary>
        /// Returns null for a null element. A missing child element is passed as null to that child
        /// type's FromXElement. A missing providers container gives an empty list, and the metadata
        /// stays null unless its element exists.
        /// </summary>
        public static CreateSignAnywhereAuditTrailEvent InternalFromXElement(XElement root)
        {
            if (root == null)
            {
                return null;
            }

            var authenticationProviders = new List<string>();

            var authenticationsNode = root.Element(GeneralSignatureRequest.XmlElementAuthenticationsNode);
            if (authenticationsNode != null)
            {
                authenticationProviders.AddRange(
                        authenticationsNode.Elements(GeneralSignatureRequest.XmlElementAuthenticationNode)
                        .Select((e) => e.Value));
            }

            var ret = new CreateSignAnywhereAuditTrailEvent(XmlUtils.GetValue(root, PermissionResponse.XmlNodeDescription, false),
                    GeneralAuditTrailEvent.ParseDocRefNumbers(root))
            {
                SenderInformation = SenderInformation.FromXElement(root.Element(SignAnywhereRequest.XmlElementSenderinformationNode)),
                ReceiverInformation = ReceiverInformation.FromXElement(root.Element("receiverInformation")),
                NotificationUrl = XmlUtils.GetValue(root, GeneralSignatureRequest.XmlElementCallbackNode, string.Empty),
                Agreement = Agreements.FromXElement(root.Element(SignAnywhereRequest.XmlElementAgreementNode), false),
                AvailableAuthenticationProviders = authenticationProviders,
            };

            var autitGenerationMetaInfo = root.Element(AuditTrailGenerationMetaInfo.XmlRoot);
            if ( autitGenerationMetaInfo != null)
            {
                ret.AuditTrailGenerationMetaInfo = new AuditTrailGenerationMetaInfo(autitGenerationMetaInfo);
            }
            // Runs after the instance is built, so the base type's parser reads its own fields
            // into the finished object.
            GeneralAuditTrailEvent.InternalFromXElement(ret, root);

            return ret;
        }

        /// <summary>
        /// Serializes with a default OutputDefinition, so the result is the XML that
        /// AppendToDocument writes under those defaults.
        /// </summary>
        public override string ToString()
        {
            return ToXml(new OutputDefinition());
        }
    }
}
