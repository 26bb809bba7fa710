/*
 * Stores one typed piece of audit trail content under an id, and maps it to and from an element
 * that carries id and type attributes with the content as its text. A resource is either created
 * with a type and a fresh GUID id, or read back from such an element.
 */
using System;
using System.Xml;
using System.Xml.Linq;

namespace quateza.WorkstepController.Types.Auditing
{
    /// <summary>
    /// quateza.WorkstepController.Types.Auditing.AuditTrailResource
    /// </summary>
    public partial class AuditTrailResource : ConfigElement
    {
        public const string XmlRoot = "AuditTrailResource";

        #region ctor

        /// <summary>
        /// Each new resource gets a random GUID string as its id. Content stays null until it is
        /// set.
        /// </summary>
        public AuditTrailResource(ResourceType type)
        {
            Type = type;
            Id = Guid.NewGuid().ToString();
        }

        public AuditTrailResource(XElement xml)
        {
            if (xml != null)
            {
                Id = XmlUtils.GetAttributeValue(xml, AuditTrailSigningResponseInfo.XmlElementId);
                var typeString = XmlUtils.GetAttributeValue(xml, AuditTrailSigningResponseInfo.XmlElementType);
                ResourceType resultType;
                // Matching ignores case. A missing attribute, or any text that is neither a member
                // name nor a number, falls back to None. Enum.TryParse also accepts numeric text,
                // so "3" reads as BioServerSignedResponse.
                if (Enum.TryParse(typeString, true, out resultType))
                {
                    Type = resultType;
                }
                else
                {
                    Type = ResourceType.None;
                }

                // XElement.Value joins the text of all descendant nodes, so any nested markup
                // inside the element is flattened to plain text.
                Content = xml.Value;
            }
        }
        #endregion

		#region properties

		private ResourceType type;
        public ResourceType Type
        {
            get => type;
            set => type = value;
        }

        private string id;
        public string Id
        {
            get => id;
            set => id = value;
        }

        private string content;
        public string Content
        {
            get => content;
            set => content = value;
        }
        #endregion

        /// <summary>
        /// The type is written by member name, so renaming a member stops XML already written with
        /// that name from parsing back to it.
        /// </summary>
        public enum ResourceType
		{
			None = 0,
			ConsentForm = 1,
			SamlAssertion = 2,
			BioServerSignedResponse = 3,
			BankIdAuthenticationSignature = 4,
		    CorrespondingEnvelopeIds = 5,
            DocumentId = 6,
            DisposableCertificateDisclaimer = 7,
            EmbeddedCorrespondingEnvelopeIds = 8,
            GspConsentForm = 9,
		}

		public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
		{
			writer.WriteStartElement(XmlRoot);
			writer.WriteAttributeString(AuditTrailSigningResponseInfo.XmlElementId, Id);
			writer.WriteAttributeString(AuditTrailSigningResponseInfo.XmlElementType, Type.ToString());
			writer.WriteValue(Content);
			writer.WriteEndElement();
		}
    }
}
