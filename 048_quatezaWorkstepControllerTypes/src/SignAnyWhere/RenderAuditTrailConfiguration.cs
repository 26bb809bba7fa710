/*
 * Holds the options for rendering an audit trail file and round-trips them through the
 * RenderAuditTrailConfiguration element. Defaults come from the field initializers: language EN,
 * format dd.MM.yyyy HH:mm:ss, UTC time zone and a file TTL of 5 minutes. FromXElement overwrites
 * every field from the element's children, while the public constructor only resets the flags and
 * TTL. AppendToDocument writes all seven children unconditionally, with the time zone stored in
 * TimeZoneInfo's serialized form so the reader can rebuild it.
 */
using System;
using System.Xml;
using System.Xml.Linq;

namespace quateza.WorkstepController.Types.SignAnywhere
{
	public class RenderAuditTrailConfiguration : ConfigElement
	{
		public const string XmlRoot = "RenderAuditTrailConfiguration";
		/// <summary>
		/// Matches the element name used for the TTL in both AppendToDocument and the XML
		/// constructor.
		/// </summary>
		public const string XmlAuditTrailFileTtlInMinutes = "AuditTrailFileTtlInMinutes";
		#region Private Members
		private string languageCode             = "EN";
		private bool embedAuditTrailXmlAsAttachment;
		private bool addPageNumbers;
		private string dateTimeFormat = "dd.MM.yyyy HH:mm:ss";
		private TimeZoneInfo dateTimeTimeZone = TimeZoneInfo.Utc;
		private bool returnFileIdOnly;
		private int auditTrailFileTtlInMinutes = 5;

		#endregion

		/// <summary>
		/// With a null element nothing is assigned and the initializer defaults remain; otherwise
		/// each property takes whatever XmlUtils returns, so LanguageCode and DateTimeFormat no
		/// longer keep EN and the initializer format.
		/// </summary>
		private RenderAuditTrailConfiguration(XElement element)
		{
			if(element != null)
			{
				AddPageNumbers                    = XmlUtils.GetBoolValue(element, "AddPageNumbers", null);
				EmbedAuditTrailXmlAsAttachment    = XmlUtils.GetBoolValue(element, "AuditTrailXmlEmbeddedAsAttachment", null);
				LanguageCode                      = XmlUtils.GetValue(element,     "LanguageCode",     false);
				DateTimeFormat                    = XmlUtils.GetValue(element,     "DateTimeFormat",   false);
				// Parsed with FromSerializedString, the inverse of the ToSerializedString call in
				// AppendToDocument, so a written zone reads back with the same adjustment rules.
				DateTimeTimeZone                  = TimeZoneInfo.FromSerializedString(XmlUtils.GetValue(element, "DateTimeTimeZone", false));
				ReturnFileIdOnly                  = XmlUtils.GetBoolValue(element, "ReturnFileIdOnly", false);
				// Falls back to 5 minutes, the same TTL as the initializer and the public
				// constructor.
				AuditTrailFileTtlInMinutes        = XmlUtils.GetIntValue(element, "AuditTrailFileTtlInMinutes", 5);
			}
		}

		/// <summary>
		/// The assignments repeat the initializer values; LanguageCode, DateTimeFormat and
		/// DateTimeTimeZone are left to their initializers.
		/// </summary>
		public RenderAuditTrailConfiguration()
		{
			AddPageNumbers                 = false;
			EmbedAuditTrailXmlAsAttachment = false;
			ReturnFileIdOnly               = false;
			AuditTrailFileTtlInMinutes     = 5;
		}


		public string LanguageCode
		{
			get => languageCode;
			set => languageCode = value;
		}

		public bool EmbedAuditTrailXmlAsAttachment
		{
			get => embedAuditTrailXmlAsAttachment;
			set => embedAuditTrailXmlAsAttachment = value;
		}

		public bool AddPageNumbers
		{
			get => addPageNumbers;
			set => addPageNumbers = value;
		}

		public string DateTimeFormat
		{
			get => dateTimeFormat;
			set => dateTimeFormat = value;
		}

		public TimeZoneInfo DateTimeTimeZone
		{
			get => dateTimeTimeZone;
			set => dateTimeTimeZone = value;
		}

		public bool ReturnFileIdOnly
		{
			get => returnFileIdOnly;
			set => returnFileIdOnly = value;
		}

		public int AuditTrailFileTtlInMinutes
		{
			get => auditTrailFileTtlInMinutes;
			set => auditTrailFileTtlInMinutes = value;
		}


		public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
		{
			writer.WriteStartElement("RenderAuditTrailConfiguration");

			if(outputDefinition.AddXmlComments)
				writer.WriteComment("whether the page numbering should be added in the bottom area of the document");

			XmlUtils.WriteElement(writer, "AddPageNumbers", AddPageNumbers);

			if(outputDefinition.AddXmlComments)
				writer.WriteComment("Specifies whether the audit trail xml should be added as attachment");

			XmlUtils.WriteElement(writer, "AuditTrailXmlEmbeddedAsAttachment", EmbedAuditTrailXmlAsAttachment);

			if(outputDefinition.AddXmlComments)
				writer.WriteComment("defines the language code of the rendered AuditTrail file.");

			XmlUtils.WriteElement(writer, "LanguageCode", LanguageCode);

			if(outputDefinition.AddXmlComments)
				writer.WriteComment("holds the date and time format of the rendered AuditTrail");

			XmlUtils.WriteElement(writer, "DateTimeFormat", DateTimeFormat);

			if(outputDefinition.AddXmlComments)
				writer.WriteComment("defines the time zone of dates occuring in the rendered AuditTrail");

			// DateTimeTimeZone must be non-null here, since ToSerializedString is called on it
			// directly.
			XmlUtils.WriteElement(writer, "DateTimeTimeZone", DateTimeTimeZone.ToSerializedString());

			if (outputDefinition.AddXmlComments)
				writer.WriteComment("When true only ReceiverFileId is returned");

			XmlUtils.WriteElement(writer, "ReturnFileIdOnly", ReturnFileIdOnly);

			if (outputDefinition.AddXmlComments)
				writer.WriteComment("Sets the TTL for the fileIds of received files.");

			XmlUtils.WriteElement(writer, "AuditTrailFileTtlInMinutes", AuditTrailFileTtlInMinutes);

			writer.WriteEndElement();
		}

		public static RenderAuditTrailConfiguration FromXElement(XElement root)
		{
			return new RenderAuditTrailConfiguration(root);
		}
	}
}
