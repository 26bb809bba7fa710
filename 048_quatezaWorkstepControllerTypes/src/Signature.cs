/*
 * Converts signature requests, their preparation data, and the not-verified or negatively verified
 * results between XElement input and XmlWriter output. Signature reads its fields in the XML
 * constructor through Initialize. It writes them back through AppendToDocument, which opens the
 * signature element and calls the virtual AppendElements; that method in turn calls the virtual
 * AppendConfigElements inside the information element. SignaturePreparation overrides both virtual
 * methods, so its hash algorithm goes inside the information element and its certificate data
 * follows all base elements. The other classes are small round-trips of attributes and element
 * text, and each static FromXElement returns null for a null root.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

using Quatevio.Plugin.GenericSigning.Types.Common;
using quateza.SignatureConfigurationTypes;

namespace quateza.WorkstepController.Types
{
	public partial class Signature : ConfigElementRoot
	{
		/// <summary>
		/// Hides the base XmlRoot. It is the unqualified element name that AppendToDocument opens,
		/// and the name StartExternalSigningProcessConfiguration searches for among its children.
		/// </summary>
		public new const string XmlRoot = "signature";

		/// <summary>
		/// Local name only. It is always combined with the XMLNS_SIGNATURECONFIG namespace, both
		/// when Initialize looks for the element and when AppendElements writes it.
		/// </summary>
		protected const string XmlSignatureConfig = "signatureConfig";

		private string sigFieldId;

		/// <summary>
		/// Null means no position. AppendElements then skips the whole position block, including
		/// page and reference corner.
		/// </summary>
		private RectangleF? position;
		private int positionPage;

		/// <summary>
		/// Both constructors start this at 1. Initialize may replace it with the XML value or with
		/// -1, depending on SigFieldId.
		/// </summary>
		private int docRefNumber;

		private Enums.ReferenceCorners positionReferenceCorner;

		private string signatureImage;

		private bool forceAcceptSignatureVerification;

		private string reason;

		private string location;

		private string contactInfo;


		/// <summary>
		/// Holds the raw, unformatted XML text of one signature data element. It is not decoded
		/// here; AppendElements parses it again and writes it back as an element.
		/// </summary>
		private string encryptedSigDataContainer;

		/// <summary>
		/// Stays null unless the information element carries a non-empty time value.
		/// </summary>
		private DateTime? localTimeInUtc;

		private string transactionId;
		private string transactionToken;

		/// <summary>
		/// Null when the XML has no recognised signature type. AppendElements then writes no type
		/// element.
		/// </summary>
		private Sig.SigTypes? sigType;

		private List<KeyValuePair<string, string>> additionalInformation;

		/// <summary>
		/// Builds the instance from a signature element. The defaults are set before Initialize
		/// runs, so any value the XML does not supply keeps them.
		/// </summary>
		public Signature(XElement root)
			: base(root)
		{
			this.AdditionalInformation = new List<KeyValuePair<string, string>>();
			this.DocRefNumber = 1;
			// Initialize changes the corner only when the position page element is present.
			// Otherwise it stays Upper_Left.
			this.PositionReferenceCorner = Enums.ReferenceCorners.Upper_Left;
			this.ForceAcceptSignatureVerification = false;
			this.Initialize(root);
		}

		/// <summary>
		/// Sets the same defaults as the XML constructor but parses nothing. The caller fills in
		/// the properties before writing.
		/// </summary>
		public Signature() 
		{
			this.AdditionalInformation = new List<KeyValuePair<string, string>>();
			this.DocRefNumber = 1;
			this.PositionReferenceCorner = Enums.ReferenceCorners.Upper_Left;
			this.ForceAcceptSignatureVerification = false;
		}

		/// <summary>
		/// Unique id that identifies the signature field in the document
		/// </summary>
		public string SigFieldId
		{
			get { return this.sigFieldId; }
			set { this.sigFieldId = value; }
		}

		/// <summary>
		/// Position
		/// </summary>
		public RectangleF? Position
		{
			get { return this.position; }
			set { this.position = value; }
		}

		/// <summary>
		/// Description Document
		/// </summary>
		public int DocRefNumber
		{
			get { return this.docRefNumber; }
			set { this.docRefNumber = value; }
		}

		/// <summary>
		/// Page
		/// </summary>
		public int PositionPage
		{
			get { return this.positionPage; }
			set { this.positionPage = value; }
		}

		/// <summary>
		/// Describes the reference point of the signature image
		/// </summary>
		public Enums.ReferenceCorners PositionReferenceCorner
		{
			get { return this.positionReferenceCorner; }
			set { this.positionReferenceCorner = value; }
		}

		/// <summary>
		/// An image representig the signature
		/// </summary>
		public string SignatureImage
		{
			get { return this.signatureImage; }
			set { this.signatureImage = value; }
		}

		/// <summary>
		/// If true, the signature is always considered to be valid
		/// </summary>
		public bool ForceAcceptSignatureVerification
		{
			get { return this.forceAcceptSignatureVerification; }
			set { this.forceAcceptSignatureVerification = value; }
		}

		/// <summary>
		/// Reason for signing Signature Property
		/// </summary>
		public string Reason
		{
			get { return this.reason; }
			set { this.reason = value; }
		}

		/// <summary>
		/// Location Signature Property
		/// </summary>
		public string Location
		{
			get { return this.location; }
			set { this.location = value; }
		}

		/// <summary>
		/// Contact Information of the signer
		/// </summary>
		public string ContactInfo
		{
			get { return this.contactInfo; }
			set { this.contactInfo = value; }
		}

		/// <summary>
		/// Contents of the whole sigDataContainer
		/// </summary>
		public string EncryptedSignatureDataContainer
		{
			get { return this.encryptedSigDataContainer; }
			set { this.encryptedSigDataContainer = value; }
		}

		/// <summary>
		/// Local time in UTC format specified in iso standard
		/// </summary>
		public DateTime? LocalTimeInUtc
		{
			get { return this.localTimeInUtc; }
			set { this.localTimeInUtc = value; }
		}

		/// <summary>
		/// Reference number/id of the signing process (internal use intended)
		/// </summary>
		public string TransactionId
		{
			get { return this.transactionId; }
			set { this.transactionId = value; }
		}

		/// <summary>
		/// token used for the signing process (internal use intended)
		/// </summary>
		public string TransactionToken
		{
			get { return this.transactionToken; }
			set { this.transactionToken = value; }
		}

		/// <summary>
		/// Signature type for this signature request
		/// </summary>
		public Sig.SigTypes? SigType
		{
			get { return this.sigType; }
			set { this.sigType = value; }
		}

		/// <summary>
		/// informationType, value (example: city, Graz)
		/// </summary>
		public List<KeyValuePair<string, string>> AdditionalInformation
		{
			get { return this.additionalInformation; }
			set { this.additionalInformation = value; }
		}

		/// <summary>
		/// Entry point for serialising. It writes the optional comment and the signature element,
		/// and lets the virtual AppendElements fill the element, so a subclass's additions end up
		/// inside the same element.
		/// </summary>
		public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
		{
			if (outputDefinition.AddXmlComments)
			{
				writer.WriteComment(string.Format("holds the signature configuration and the biometric signature data"));
			}
			writer.WriteStartElement(XmlRoot);
			this.AppendElements(writer, outputDefinition);
			writer.WriteEndElement();
		}

		/// <summary>
		/// Initializes this instance from the xml element &lt;signature&gt;
		/// </summary>
		/// <param name="root">xml element to initialize this instance with</param>
		private void Initialize(XElement root)
		{
			// A null root leaves every constructor default in place.
			if (root != null)
			{
				this.SigFieldId = XmlUtils.GetValue(root, quateza.xmlns.NAMESPACE_SIGNATURE_ID, string.Empty);

				// the 'signatureConfig' element - "settings for signature location"
				XElement signatureConfigElement = root.Element(xmlns.XMLNS_SIGNATURECONFIG + XmlSignatureConfig);
				if (signatureConfigElement != null)
				{
					// documentRef element - "settings applied to the whole signature"
					this.DocRefNumber = XmlUtils.GetIntValue(signatureConfigElement, quateza.xmlns.NAMESPACE_DOCREFNUMBER, string.IsNullOrWhiteSpace(this.SigFieldId) ? 1 : -1);

					// position element - "settings applied to the signature position for this document"
					XElement positionElement = signatureConfigElement.Element(quateza.xmlns.NAMESPACE_PositionPage);
					// Position, corner and page are all read from children of signatureConfig, and
					// only when the page element exists. Without it, Position stays null and
					// nothing position-related is written back.
					if (positionElement != null)
					{
						this.Position = new RectangleF(
							XmlUtils.GetFloatValue(signatureConfigElement, NAMESPACE_PositionX, null),
							XmlUtils.GetFloatValue(signatureConfigElement, NAMESPACE_PositionY, null),
							XmlUtils.GetFloatValue(signatureConfigElement, NAMESPACE_PositionWidth, null),
							XmlUtils.GetFloatValue(signatureConfigElement, NAMESPACE_PositionHeight, null));
						// The corner text is turned into an enum value through XmlUtils.EnumParse.
						// The cast assumes a ReferenceCorners result.
						this.PositionReferenceCorner = (Enums.ReferenceCorners)XmlUtils.EnumParse(typeof(Enums.ReferenceCorners), XmlUtils.GetValue(signatureConfigElement, NAMESPACE_PositionReferenceCorner, false), true);
						this.PositionPage = XmlUtils.GetIntValue(signatureConfigElement, quateza.xmlns.NAMESPACE_PositionPage, null);
					}
				}

				this.SignatureImage = XmlUtils.GetValue(root, quateza.xmlns.NAMESPACE_SIGNATUREIMAGE, false);

				XElement signatureDataConfigElement = root.Element(xmlns.XMLNS_DATACONFIG + ConfigElement.XmlRootInformation);
				if (signatureDataConfigElement != null)
				{
					this.Reason = XmlUtils.GetValue(signatureDataConfigElement, quateza.xmlns.NAMESPACE_REASON, string.Empty);
					this.Location = XmlUtils.GetValue(signatureDataConfigElement, quateza.xmlns.NAMESPACE_LOCATION, string.Empty);
					this.ContactInfo = XmlUtils.GetValue(signatureDataConfigElement, quateza.xmlns.NAMESPACE_CONTACTINFO, string.Empty);

					// Reads the time as text first, so an absent or empty value leaves
					// LocalTimeInUtc null instead of failing conversion.
					string localTimeInUtc = XmlUtils.GetValue(signatureDataConfigElement, quateza.xmlns.NAMESPACE_LocalTimeInUtc, null);
					if (!string.IsNullOrEmpty(localTimeInUtc))
					{
						// With Utc mode, XmlConvert converts any offset in the text to UTC. A
						// value carrying +02:00 comes back two hours earlier, with Kind Utc. Text
						// that is not a valid XML date throws FormatException.
						this.LocalTimeInUtc = XmlConvert.ToDateTime(localTimeInUtc, XmlDateTimeSerializationMode.Utc);
					}
				}
				// Only the first match is kept, checked in this order: biometric data, then
				// qualified certificate data, then unqualified certificate data. DisableFormatting
				// keeps the stored text on one line, without added indentation.
				if (root.Element(xmlns.XMLNS_BIO + xmlns.XMLNS_SIGNATUREDATA) != null)
				{
					this.EncryptedSignatureDataContainer = root.Element(xmlns.XMLNS_BIO + xmlns.XMLNS_SIGNATUREDATA)?.ToString(SaveOptions.DisableFormatting);
				}
				else if (root.Element(xmlns.XMLNS_QUALIFIEDSIGNATUREDATA + xmlns.XMLNS_CERTIFICATESIGNATUREDATA) != null)
				{
					this.EncryptedSignatureDataContainer = root.Element(xmlns.XMLNS_QUALIFIEDSIGNATUREDATA + xmlns.XMLNS_CERTIFICATESIGNATUREDATA)?.ToString(SaveOptions.DisableFormatting);
				}
				else if (root.Element(xmlns.XMLNS_UNQUALIFIEDSIGNATUREDATA + xmlns.XMLNS_CERTIFICATESIGNATUREDATA) != null)
				{
					this.EncryptedSignatureDataContainer = root.Element(xmlns.XMLNS_UNQUALIFIEDSIGNATUREDATA + xmlns.XMLNS_CERTIFICATESIGNATUREDATA)?.ToString(SaveOptions.DisableFormatting);
				}

				// Read whether or not a signature data container exists. AppendElements, however,
				// writes it back only when the container is non-empty.
				this.ForceAcceptSignatureVerification = XmlUtils.GetBoolValue(root.Element(xmlns.NAMESPACE_FORCEACCEPTSIGNATUREVERIFICATION), false);

				this.TransactionId = XmlUtils.GetValue(root, xmlns.NAMESPACE_TransactionId, null);
				this.TransactionToken = XmlUtils.GetValue(root, xmlns.NAMESPACE_TransactionToken, null);

				// Reset before parsing, so a missing value or a name that matches no SigTypes
				// member (compared ignoring case) leaves SigType null.
				this.SigType = null;
				if (Enum.TryParse(XmlUtils.GetValue(root, xmlns.NAMESPACE_TransactionSignatureType, null), true, out Sig.SigTypes parsed))
                {
					this.SigType = parsed;
                }

				// Replaces the list created by the constructor, so repeated initialisation never
				// mixes old and new entries.
				this.AdditionalInformation = new List<KeyValuePair<string, string>>();
				XElement additionalInformationNode = root.Element(xmlns.XMLNS_DATACONFIG + ConfigElement.XmlRootAdditionalInformation);
				if (additionalInformationNode != null)
				{
					IEnumerable<XElement> informationList = additionalInformationNode.Elements(xmlns.XMLNS_DATACONFIG + ConfigElement.XmlRootInformationDataItem);
					// Each information item becomes one pair: its informationType attribute is the
					// key and its text is the value, so an item k holding text v gives (k, v).
					// Items stay in document order, and duplicate keys are kept as separate pairs.
					this.AdditionalInformation.AddRange(informationList.Select((x) => new
					{
						informationNode = x,
						key = XmlUtils.GetAttributeValue(x, XmlRootInformationDataItemAttributeInformationType)
					}).Select(id => new
					{
						id,
						value = id.informationNode.Value
					}).Select(add => new KeyValuePair<string, string>(add.id.key, add.value)));
				}
			}
		}

		/// <summary>
		/// Writes the children of the information element. Reason, location and contact info are
		/// written each time; the local time is written only when set. SignaturePreparation calls
		/// this first and then appends its hash algorithm.
		/// </summary>
		protected virtual void AppendConfigElements(XmlWriter writer, OutputDefinition outputDefinition)
		{
			if (outputDefinition.AddXmlComments)
			{
				writer.WriteComment(string.Format("a user defined text that is stored with the signature - useful for example to specify why the document is signed"));
			}
			XmlUtils.WriteElement(writer, NAMESPACE_REASON, this.Reason);

			if (outputDefinition.AddXmlComments)
			{
				writer.WriteComment(string.Format("a user defined text that is stored with the signature - useful for example to specify the signature location"));
			}
			XmlUtils.WriteElement(writer, NAMESPACE_LOCATION, this.Location);

			if (outputDefinition.AddXmlComments)
			{
				writer.WriteComment(string.Format("a user defined text that is stored with the signature - useful for example to specify contact information of the signer"));
			}
			XmlUtils.WriteElement(writer, NAMESPACE_CONTACTINFO, this.ContactInfo);

			if (this.LocalTimeInUtc.HasValue)
			{
				if (outputDefinition.AddXmlComments)
				{
					// The comment text explains what happens when this element is absent. The
					// element is therefore emitted only when a value exists.
					writer.WriteComment(@"The Coordinated Universal Time (UTC) of the mobile device signing component when signing. This element represents the local time in UTC of the mobile device used to perform a biometric signature.  If this element is omitted, the Comptroller will supply its current UTC timestamp.  The GMT value that will be stored with the signature will be unadjusted for the Time Zone; this is in order that both the client-recorded and Comptroller-recorded time values can be stored (and always be the same), if provided in the request.");
				}
				XmlUtils.WriteElement(writer, NAMESPACE_LocalTimeInUtc, this.LocalTimeInUtc.Value);
			}
		}

		/// <summary>
		/// Fixes the element order of a signature: field id, signatureConfig, image, optional type,
		/// information element, optional data container with its force-accept flag, optional
		/// transaction id and token, and optional additional information. Initialize finds most of
		/// these by name, but this order is what readers of the output see.
		/// </summary>
		protected virtual void AppendElements(XmlWriter writer, OutputDefinition outputDefinition)
		{
			if (outputDefinition.AddXmlComments)
			{
				writer.WriteComment(string.Format("Signature namespace"));
			}
			XmlUtils.WriteElement(writer, quateza.xmlns.NAMESPACE_SIGNATURE_ID, this.SigFieldId);

			if (outputDefinition.AddXmlComments)
			{
				writer.WriteComment(string.Format("Signature info element "));
			}
			// signatureConfig is always written, even when there is no position, so the document
			// reference number always has a parent element.
			writer.WriteStartElement(quateza.xmlns.XMLNS_SIGNATURECONFIG + XmlSignatureConfig);

			if (outputDefinition.AddXmlComments)
			{
				writer.WriteComment(string.Format("Signature documentRefnumber namespace"));
			}
			XmlUtils.WriteElement(writer, quateza.xmlns.NAMESPACE_DOCREFNUMBER, this.DocRefNumber);

			// Position, page and corner are written together, mirroring Initialize, which reads
			// them together only when the page element exists.
			if (this.Position.HasValue)
			{
				if (outputDefinition.AddXmlComments)
				{
					writer.WriteComment(string.Format("Signature Position namespace"));
				}
				XmlUtils.WriteElement(writer, Signature.NAMESPACE_PositionX, this.Position.Value.X);
				
				if (outputDefinition.AddXmlComments)
				{
					writer.WriteComment(string.Format("Signature PositionY namespace"));
				}
				XmlUtils.WriteElement(writer, NAMESPACE_PositionY, this.Position.Value.Y);
				
				if (outputDefinition.AddXmlComments)
				{
					writer.WriteComment(string.Format("Signature PositionWidth namespace"));
				}
				XmlUtils.WriteElement(writer, NAMESPACE_PositionWidth, this.Position.Value.Width);
				
				if (outputDefinition.AddXmlComments)
				{
					writer.WriteComment(string.Format("Signature PositionHeigth namespace"));
				}
				XmlUtils.WriteElement(writer, NAMESPACE_PositionHeight, this.Position.Value.Height);
				
				if (outputDefinition.AddXmlComments)
				{
					writer.WriteComment(string.Format("Signature PositionPage namespace"));
				}
				XmlUtils.WriteElement(writer, quateza.xmlns.NAMESPACE_PositionPage, this.PositionPage);
				
				if (outputDefinition.AddXmlComments)
				{
					writer.WriteComment(string.Format("Signature PositionTarget namespace"));
				}
				// The corner is written as its enum member name, for example Upper_Left, which is
				// the form Initialize parses back.
				XmlUtils.WriteElement(writer, NAMESPACE_PositionReferenceCorner, Enum.GetName(typeof(Enums.ReferenceCorners), this.PositionReferenceCorner));
			}

			// Closes signatureConfig. It must come before the image so the image is a sibling of
			// signatureConfig, not a child.
			writer.WriteEndElement();

			if (outputDefinition.AddXmlComments)
			{
				writer.WriteComment(string.Format("Signature Image namespace"));
			}
			XmlUtils.WriteElement(writer, quateza.xmlns.NAMESPACE_SIGNATUREIMAGE, this.SignatureImage);

			if (this.SigType.HasValue)
			{
				XmlUtils.WriteElement(writer, quateza.xmlns.NAMESPACE_TransactionSignatureType, this.SigType.Value.ToString());
			}

			if (outputDefinition.AddXmlComments)
			{
				writer.WriteComment(string.Format("Signature Info Root"));
			}
			// Opens the information element around AppendConfigElements. Because that method is
			// virtual, subclass elements are also written inside it before it is closed.
			writer.WriteStartElement(quateza.xmlns.XMLNS_DATACONFIG + ConfigElement.XmlRootInformation);
			this.AppendConfigElements(writer, outputDefinition);

			writer.WriteEndElement();

			// The data container and the force-accept flag are written only as a pair. Without a
			// container, the flag is dropped from the output even if it is true.
			if (!string.IsNullOrEmpty(this.EncryptedSignatureDataContainer))
			{
				if (outputDefinition.AddXmlComments)
				{
					writer.WriteComment(string.Format("Signature Data Root"));
				}
				// Re-parses the stored text so it is written as real XML, not as escaped text.
				// Invalid XML in the property throws XmlException here.
				XElement.Parse(this.EncryptedSignatureDataContainer).WriteTo(writer);

				this.WriteElement(writer, outputDefinition.AddXmlComments, quateza.xmlns.NAMESPACE_FORCEACCEPTSIGNATUREVERIFICATION, this.ForceAcceptSignatureVerification,
									string.Format("if true no matter of wether the documen has been locked after signing the document's hash we allways consider this signature to be valid"));
			}

			// Null or whitespace-only transaction values are left out entirely. Initialize then
			// reads them back as absent.
			if (!string.IsNullOrWhiteSpace(this.TransactionId))
			{
				this.WriteElement(writer, outputDefinition.AddXmlComments, quateza.xmlns.NAMESPACE_TransactionId, this.TransactionId, "id of the signing process - useful only at external signing process");
			}

			if (!string.IsNullOrWhiteSpace(this.TransactionToken))
			{
				this.WriteElement(writer, outputDefinition.AddXmlComments, quateza.xmlns.NAMESPACE_TransactionToken, this.TransactionToken, "token for the signing process - useful only at external signing process");
			}

			// Empty or null lists write nothing, so the output has no empty additional information
			// element.
			if (this.AdditionalInformation != null && this.AdditionalInformation.Count > 0)
			{
				if (outputDefinition.AddXmlComments)
				{
					writer.WriteComment("Additional information key value pairs. The attribute informationType defines the key. The attribute can be added multiple times but only with different informationType values.");
				}
				writer.WriteStartElement((quateza.xmlns.XMLNS_DATACONFIG + ConfigElement.XmlRootAdditionalInformation));
				foreach (var additionalInformation in this.AdditionalInformation)
				{
					writer.WriteStartElement((quateza.xmlns.XMLNS_DATACONFIG + ConfigElement.XmlRootInformationDataItem));
					// Each pair becomes one item: the key goes into the informationType attribute
					// and the value into the text. This is the reverse of the parsing in
					// Initialize.
					writer.WriteAttributeString(ConfigElement.XmlRootInformationDataItemAttributeInformationType, additionalInformation.Key);
					writer.WriteString(additionalInformation.Value);
					writer.WriteEndElement();
				}
				writer.WriteEndElement();
			}
		}

        /// <summary>
        /// Formats a time the same way Initialize parses it, converting to UTC with XmlConvert.
        /// Null input gives null, not an empty string.
        /// </summary>
        public static string GetLocalTimeInUtcAsString(DateTime? localTimeInUtc)
		{
			if (localTimeInUtc.HasValue)
            {
				return XmlConvert.ToString(localTimeInUtc.Value, XmlDateTimeSerializationMode.Utc);
            }
			return null;
        }
	}

	#region NotVerified

	/// <summary>
	/// Describes a signature that was stored locally and not yet verified, as one element. Device,
	/// user id, request id and the stored-count are attributes, and the field id is the element
	/// text.
	/// </summary>
	public class SignatureNotVerified : ConfigElement
	{
		/// <summary>
		/// holds the content of a biometric signature that could not be verified online
		/// </summary>
		public new static string XmlRoot = "notVerifiedSignature";

		/// <summary>
		/// Attribute names used both when writing and when reading. Changing one breaks the round
		/// trip with existing XML.
		/// </summary>
		private static string XmlAttributeDevice = "device";

		private static string XmlAttributeCurrentNumberOfSignaturesStored = "currentNumberOfSignaturesStored";

		private string bioUserId;

		private int currentNumberOfSignaturesStored;

		private string device;

		private string requestId;

		private string sigFieldId;

		/// <summary>
		/// Initializes a new instance of the <see cref="SignatureNotVerified"/> class.
		/// </summary>
		public SignatureNotVerified()
		{
		}


		public string BioUserId
		{
			get { return this.bioUserId; }
			set { this.bioUserId = value; }
		}

		public int CurrentNumberOfSignaturesStored
		{
			get { return this.currentNumberOfSignaturesStored; }
			set { this.currentNumberOfSignaturesStored = value; }
		}

		public string Device
		{
			get { return this.device; }
			set { this.device = value; }
		}

		public string RequestId
		{
			get { return this.requestId; }
			set { this.requestId = value; }
		}

		public string SigFieldId
		{
			get { return this.sigFieldId; }
			set { this.sigFieldId = value; }
		}

		public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
		{
			if (outputDefinition.AddXmlComments)
			{
				writer.WriteComment(string.Format("Signature that has been performed, but could not be verified/locked (typically due to network issues)."));
				writer.WriteComment(string.Format("At this place the Tablet PC does not have a network connection to the Signature Verificaton Server (SVS)."));
				writer.WriteComment(string.Format("In order to verify the signature, the client has to resend the signature to the SVS."));
				writer.WriteComment("The attribute " + XmlAttributeCurrentNumberOfSignaturesStored + " holds the number of signatures stored locally that the client must resend to the SVS in order to verify them.");
				writer.WriteComment("The attribute " + XmlAttributeDevice + " identifies the Tablet PC on which the signature has been stored locally.");
			}

			writer.WriteStartElement(SignatureNotVerified.XmlRoot);

			// The attributes are written with plain strings except the count, which goes through
			// XmlUtils.WriteAttribute to format the integer.
			writer.WriteAttributeString(XmlAttributeDevice, this.Device);
			writer.WriteAttributeString(quateza.xmlns.NAMESPACE_BIOUSERID, this.BioUserId);
			writer.WriteAttributeString(Signature.NAMESPACE_RequestId, this.RequestId);
			XmlUtils.WriteAttribute(writer, XmlAttributeCurrentNumberOfSignaturesStored, this.CurrentNumberOfSignaturesStored);

			// The field id is the element's text, not an attribute. FromXElement reads it back
			// from root.Value.
			writer.WriteString(this.SigFieldId);

			writer.WriteEndElement();
		}

		/// <summary>
		/// Returns null for a null root or for an element whose name is not exactly the unqualified
		/// notVerifiedSignature. A namespaced element of the same local name does not match.
		/// Otherwise each attribute and the text map back onto the properties.
		/// </summary>
		public static SignatureNotVerified FromXElement(XElement root)
		{
			if (root == null || root.Name != XmlRoot)
			{
				return null;
			}
			var signatureNotVerified = new SignatureNotVerified
			{
				RequestId = XmlUtils.GetAttributeValue(root, Signature.NAMESPACE_RequestId),
				BioUserId = XmlUtils.GetAttributeValue(root, quateza.xmlns.NAMESPACE_BIOUSERID),
				Device = XmlUtils.GetAttributeValue(root, XmlAttributeDevice),
				CurrentNumberOfSignaturesStored = XmlUtils.GetAttributeIntValue(root, XmlAttributeCurrentNumberOfSignaturesStored, null),
				SigFieldId = root.Value
			};
			return signatureNotVerified;
		}
	}


	#endregion NotVerified

	#region Preparation

	/// <summary>
	/// Adds the hash algorithm and optional signing certificate data to a Signature. Everything
	/// else is written by the base methods before these additions.
	/// </summary>
	public class SignaturePreparation : Signature
	{
		private Enums.HashAlgorithms signatureHashAlgorithm;

		private string signingCert;

		private string[] signingCertChain;

		public SignaturePreparation()
		{
			// Sha256 is the starting value only for instances built in code. The XML constructor
			// takes the algorithm from the information element instead.
			this.SignatureHashAlgorithm = Enums.HashAlgorithms.Sha256;
		}

		/// <summary>
		/// The base constructor runs Initialize first. This constructor then reads only the extra
		/// fields from the same root.
		/// </summary>
		public SignaturePreparation(XElement root)
			: base(root)
		{
			if (root != null)
			{
				XElement signatureDataConfigElement = root.Element(xmlns.XMLNS_DATACONFIG + ConfigElement.XmlRootInformation);
				if (signatureDataConfigElement != null)
				{
					// The algorithm lives inside the same information element that holds reason
					// and location. It is read only when that element exists.
					this.SignatureHashAlgorithm = (Enums.HashAlgorithms)XmlUtils.EnumParse(typeof(Enums.HashAlgorithms), XmlUtils.GetValue(signatureDataConfigElement, NAMESPACE_SigHashAlgorithm, false), true);
				}

				this.SigningCert = XmlUtils.GetValue(root, xmlns.NAMESPACE_SigningCert, true);
				XElement signingCertChainElement = root.Element(xmlns.XMLNS_UNQUALIFIEDSIGNATUREDATA + xmlns.XMLNS_SigningCertChain);
				if (signingCertChainElement != null)
				{
					IEnumerable<XElement> signingCertChainCerts = signingCertChainElement.Elements(xmlns.NAMESPACE_SigningCert);
					// Each certificate's text is trimmed, so whitespace or line breaks around the
					// encoded value are dropped. Certificates keep their document order.
					this.SigningCertChain = signingCertChainCerts.Select(x => x.Value.Trim()).ToArray();
				}
			}
		}

		/// <summary>
		/// Hash algorithm to use for the signature
		/// </summary>
		public Enums.HashAlgorithms SignatureHashAlgorithm
		{
			get { return this.signatureHashAlgorithm; }
			set { this.signatureHashAlgorithm = value; }
		}

		/// <summary>
		/// Signing certificate (if used)
		/// </summary>
		public string SigningCert
		{
			get { return this.signingCert; }
			set { this.signingCert = value; }
		}

		/// <summary>
		/// Signing Certificate chain (if used)
		/// </summary>
		public string[] SigningCertChain
		{
			get { return this.signingCertChain; }
			set { this.signingCertChain = value; }
		}
		
		/// <summary>
		/// Calls the base first, so the hash algorithm is the last child of the information
		/// element, after reason, location, contact info and any local time.
		/// </summary>
		protected override void AppendConfigElements(XmlWriter writer, OutputDefinition outputDefinition)
		{
			base.AppendConfigElements(writer, outputDefinition);

			if (outputDefinition.AddXmlComments)
			{
				writer.WriteComment("Signature hash algorithm");
				writer.WriteComment("Enum values for xsd:string: SHA256 SHA512");
			}
			// Written as the enum member name, the form the constructor parses back.
			XmlUtils.WriteElement(writer, NAMESPACE_SigHashAlgorithm, Enum.GetName(typeof(Enums.HashAlgorithms), this.SignatureHashAlgorithm));
		}

		/// <summary>
		/// The base writes every Signature element first. The certificate and chain therefore
		/// follow the additional information.
		/// </summary>
		protected override void AppendElements(XmlWriter writer, OutputDefinition outputDefinition)
		{
			base.AppendElements(writer, outputDefinition);
			
			if (!string.IsNullOrEmpty(this.SigningCert))
			{
				if (outputDefinition.AddXmlComments)
				{
					writer.WriteComment("Signing certificate for client side validation of the signature provider");
				}
				XmlUtils.WriteElement(writer, quateza.xmlns.NAMESPACE_SigningCert, this.SigningCert);
			}

			// A null or empty chain writes nothing, so no empty chain element appears.
			if (this.SigningCertChain != null && this.SigningCertChain.Any())
			{
				if (outputDefinition.AddXmlComments)
				{
					writer.WriteComment("Signing certificate chain root for client side validation of the signature provider");
				}
				writer.WriteStartElement(quateza.xmlns.XMLNS_UNQUALIFIEDSIGNATUREDATA + quateza.xmlns.XMLNS_SigningCertChain);
				foreach (var certificate in this.SigningCertChain)
				{
					XmlUtils.WriteElement(writer, quateza.xmlns.NAMESPACE_SigningCert, certificate);
				}
				writer.WriteEndElement();
			}
		}
	}

	/// <summary>
	/// Wraps the document hash returned by a preparation step as raw bytes.
	/// </summary>
	public class SignaturePreparationResult : ConfigElement
	{
		internal new const string XmlRoot = "documentHash";

		private byte[] documentHash;

		public SignaturePreparationResult()
		{
		}

		/// <summary>
		/// The hash of the document that shall be signed
		/// </summary>
		public byte[] DocumentHash
		{
			get { return this.documentHash; }
			set { this.documentHash = value; }
		}

		/// <summary>
		/// Creates an instance from the xml element &lt;documentHash&gt;
		/// </summary>
		/// <param name="root">the documentHash element</param>
		public static SignaturePreparationResult FromXElement(XElement root)
		{
			// A null root gives null. The element name is not checked.
			if (root != null)
			{
				SignaturePreparationResult result = new SignaturePreparationResult();
				// Decodes the element text as base64. Text that is not valid base64 throws
				// FormatException.
				result.DocumentHash = Convert.FromBase64String(root.Value);
				return result;
			}
			return null;
		}

		public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
		{
			if (outputDefinition.AddXmlComments)
			{
				writer.WriteComment("Document hash value converted to base64");
			}
			XmlUtils.WriteElement(writer, xmlns.NAMESPACE_DocumentHash, this.DocumentHash);
		}
	}

	#endregion Preparation

	#region Result

	/// <summary>
	/// Carries a signature whose verification came out negative. It uses the same
	/// notVerifiedSignature element name as SignatureNotVerified but writes only user id, request
	/// id and field id. Because of that shared name, FromXElement of either class accepts the
	/// other's element.
	/// </summary>
	public class SignatureWithNegativeVerificationResult : ConfigElement
	{
		public new static string XmlRoot = "notVerifiedSignature";

		private string bioUserId;

		private string requestId;

		private string sigFieldId;

		/// <summary>
		/// Initializes a new instance of the <see cref="SignatureWithNegativeVerificationResult"/> class.
		/// </summary>
		public SignatureWithNegativeVerificationResult()
		{
		}


		public string BioUserId
		{
			get { return this.bioUserId; }
			set { this.bioUserId = value; }
		}

		public string RequestId
		{
			get { return this.requestId; }
			set { this.requestId = value; }
		}

		public string SigFieldId
		{
			get { return this.sigFieldId; }
			set { this.sigFieldId = value; }
		}

		public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
		{
			if (outputDefinition.AddXmlComments)
			{
				writer.WriteComment(string.Format("Signature that has been performed, but could not be verified/locked (typically due to network issues)."));
				writer.WriteComment(string.Format("At this place the Tablet PC does not have a network connection to the Signature Verificaton Server (SVS)."));
				writer.WriteComment(string.Format("In order to verify the signature, the client has to resend the signature to the SVS."));
			}

			writer.WriteStartElement(SignatureWithNegativeVerificationResult.XmlRoot);

			writer.WriteAttributeString(quateza.xmlns.NAMESPACE_BIOUSERID, this.BioUserId);
			writer.WriteAttributeString(Signature.NAMESPACE_RequestId, this.RequestId);

			writer.WriteString(this.SigFieldId);

			writer.WriteEndElement();
		}

		/// <summary>
		/// Returns null for a null root or a name other than the unqualified notVerifiedSignature.
		/// Any device or count attributes on the element are ignored.
		/// </summary>
		public static SignatureWithNegativeVerificationResult FromXElement(XElement root)
		{
			if (root == null || root.Name != XmlRoot)
			{
				return null;
			}
			var signatureNotVerified = new SignatureWithNegativeVerificationResult
			{
				RequestId = XmlUtils.GetAttributeValue(root, Signature.NAMESPACE_RequestId),
				BioUserId = XmlUtils.GetAttributeValue(root, quateza.xmlns.NAMESPACE_BIOUSERID),
				SigFieldId = root.Value
			};
			return signatureNotVerified;
		}
	}

	#endregion Result
}
