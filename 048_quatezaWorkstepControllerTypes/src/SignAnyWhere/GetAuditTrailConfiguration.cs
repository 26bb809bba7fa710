/*
 * Holds the options for fetching an audit trail and moves them between an XML element and an
 * XmlWriter. FromXElement keeps the four flag child elements and parses each one only on the first
 * read of its property, caching the result in a nullable field, while LanguageCode and
 * ClientTimezoneOffsetToUtc are read at once. The public constructor instead sets every flag to
 * false and the language to EN, so no XML is consulted. AppendToDocument reads the properties,
 * which forces any pending parse, and writes the same element names the parser looks for.
 */
using System.Xml;
using System.Xml.Linq;

namespace quateza.WorkstepController.Types.SignAnywhere
{
	public class GetAuditTrailConfiguration : ConfigElement
	{
		public const string OriginalTranslationMarkup = "OriginalTranslationMarkup";
		public const string XmlRoot                   = "GetAuditTrailConfiguration";

		#region Private Members

		/// <summary>
		/// Each flag pairs the source element kept at parse time with a nullable cache; null in the
		/// cache means the element has not been parsed yet.
		/// </summary>
		private readonly XElement auditTrailXmlEmbeddedAsAttachmentElement;
		private          bool? embedAuditTrailXmlAsAttachment;

		private readonly XElement zipCompressedElement;
		private          bool? zipCompressed;

		private readonly XElement embedFlattenedDocumentElement;
		private          bool? embedFlattenedDocument;

		private readonly XElement signWithXmlDSigElement;
		private          bool? signWithXmlDSig;

		private string languageCode;

		private int clientTimezoneOffsetToUtc = 0;

		#endregion

		/// <summary>
		/// Reached only through FromXElement; with a null element every field keeps its default, so
		/// LanguageCode stays null and the flag caches stay null.
		/// </summary>
		private GetAuditTrailConfiguration(XElement element)
		{
			if(element != null)
			{
				auditTrailXmlEmbeddedAsAttachmentElement = element.Element("AuditTrailXmlEmbeddedAsAttachment");
				zipCompressedElement                     = element.Element("ZipCompressed");
				embedFlattenedDocumentElement            = element.Element("EmbedFlattenedDocument");
				signWithXmlDSigElement                   = element.Element("SignWithXmlDSig");
				// Language and offset are read eagerly with fallbacks EN and 0, unlike the flags,
				// which wait for their first read.
				LanguageCode                      = XmlUtils.GetValue(element, "LanguageCode",     "EN");
				ClientTimezoneOffsetToUtc         = XmlUtils.GetIntValue(element, "ClientTimezoneOffsetToUtc", 0);
			}
		}

		public GetAuditTrailConfiguration()
		{
			embedAuditTrailXmlAsAttachment = false;
			zipCompressed                  = false;
			embedFlattenedDocument         = false;
			signWithXmlDSig                = false;
			LanguageCode   = "EN";
		}

		public string LanguageCode
		{
			get => languageCode;
			set => languageCode = value;
		}

		public int ClientTimezoneOffsetToUtc
		{
			get => clientTimezoneOffsetToUtc;
			set => clientTimezoneOffsetToUtc = value;
		}

		public bool EmbedAuditTrailXmlAsAttachment
		{
			get
			{
				// The first read parses the stored element with fallback false and caches it, so
				// later reads never touch the XML again.
				if(embedAuditTrailXmlAsAttachment == null)
					embedAuditTrailXmlAsAttachment = XmlUtils.GetBoolValue(auditTrailXmlEmbeddedAsAttachmentElement, false);

				return embedAuditTrailXmlAsAttachment.Value;
			}
			// Setting replaces the cache, which also discards any value the XML element held.
			set => embedAuditTrailXmlAsAttachment = value;
		}

		public bool ZipCompressed
		{
			get
			{
				if(zipCompressed == null)
					zipCompressed = XmlUtils.GetBoolValue(zipCompressedElement,   false);

				return zipCompressed.Value;
			}
			set => zipCompressed = value;
		}

		public bool EmbedFlattenedDocument
		{
			get
			{
				if(embedFlattenedDocument == null)
					embedFlattenedDocument = XmlUtils.GetBoolValue(embedFlattenedDocumentElement, false);

				return embedFlattenedDocument.Value;
			}
			set => embedFlattenedDocument = value;
		}

		public bool SignWithXmlDSig
		{
			get
			{
				// The parse fallback passed here is true, not false as for the other three flags,
				// while the public constructor still starts this flag at false.
				if(signWithXmlDSig == null)
					signWithXmlDSig = XmlUtils.GetBoolValue(signWithXmlDSigElement, true);

				return signWithXmlDSig.Value;
			}
			set => signWithXmlDSig = value;
		}



		public override void AppendToDocument(
			XmlWriter writer, OutputDefinition outputDefinition)
		{
			writer.WriteStartElement("GetAuditTrailConfiguration");

			if(outputDefinition.AddXmlComments)
				writer.WriteComment("Specifies whether the audit trail xml should be added as attachment");

			XmlUtils.WriteElement(writer, "AuditTrailXmlEmbeddedAsAttachment", EmbedAuditTrailXmlAsAttachment);

			if(outputDefinition.AddXmlComments)
				writer.WriteComment("Specifies whether the returned audit trail should be zip compressed");

			XmlUtils.WriteElement(writer, "ZipCompressed", ZipCompressed);

			if(outputDefinition.AddXmlComments)
				writer.WriteComment("Specifies whether a flattened version of document should be embedded in the output");

			XmlUtils.WriteElement(writer, "EmbedFlattenedDocument", EmbedFlattenedDocument);

			if(outputDefinition.AddXmlComments)
				writer.WriteComment("Specifies whether each signature should be signed with a dsig");

			XmlUtils.WriteElement(writer, "SignWithXmlDSig", SignWithXmlDSig);

			// LanguageCode is the only child that can be left out: it is skipped when null, empty
			// or whitespace, as after FromXElement(null).
			if(!string.IsNullOrWhiteSpace(LanguageCode))
			{
				if(outputDefinition.AddXmlComments)
					writer.WriteComment("Defines the language code of the rendered AuditTrail file.");

				XmlUtils.WriteElement(writer, "LanguageCode", LanguageCode);
			}


			if(outputDefinition.AddXmlComments)
				writer.WriteComment("Offset in minutes of client to UTC.");

			// The offset is written even when it is 0, the same value the parser uses as its
			// fallback.
			XmlUtils.WriteElement(writer, "ClientTimezoneOffsetToUtc", ClientTimezoneOffsetToUtc);

			writer.WriteEndElement();
		}

		public static GetAuditTrailConfiguration FromXElement(XElement root)
		{
			return new GetAuditTrailConfiguration(root);
		}
	}
}
