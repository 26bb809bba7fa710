/*
 * Describes one completed signature: which field, who signed, from which host, when the document
 * was sent and signed, an optional base64 image and free key/value pairs. AppendToDocument and
 * FromXElement map it to and from the SignatureInformation element, delegating the receiver part
 * to ReceiverInformation, and TextsToList flattens the same data into labelled pairs for display.
 * DateTime.MinValue serves as the marker for an unset date in all three paths.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using System.Xml.Linq;

namespace quateza.WorkstepController.Types.SignAnywhere
{
	public class SignatureInformation : ConfigElement
	{
		public const string XmlRoot               = "SignatureInformation";

		#region Private Members

		private ReceiverInformation receiverInformation;
		private string userHostAddress;
		private IList<KeyValuePair<string, string>> additionalInformation  = null;
		/// <summary>
		/// MinValue means not set; the writer omits a date holding it and the reader never assigns
		/// it.
		/// </summary>
		private DateTime sentDateTime = DateTime.MinValue;
		private DateTime signedDateTime     = DateTime.MinValue;

		private string sigFieldId;

		private string base64SignatureImage;

		#endregion

		public SignatureInformation()
		{
			// The list is created here so FromXElement can Add pairs to it without a null check.
			AdditionalInformation = new List<KeyValuePair<string, string>>();
			SentDateTime          = DateTime.MinValue;
			SignedDateTime        = DateTime.MinValue;
		}


		public ReceiverInformation ReceiverInformation
		{
			get => receiverInformation;
			set => receiverInformation = value;
		}

		public string UserHostAddress
		{
			get => userHostAddress;
			set => userHostAddress = value;
		}

		public IList<KeyValuePair<string, string>> AdditionalInformation
		{
			get => additionalInformation;
			set => additionalInformation = value;
		}

		public DateTime SentDateTime
		{
			get => sentDateTime;
			set => sentDateTime = value;
		}

		public DateTime SignedDateTime
		{
			get => signedDateTime;
			set => signedDateTime = value;
		}

		public string SigFieldId
		{
			get => sigFieldId;
			set => sigFieldId = value;
		}

		public string Base64SignatureImage
		{
			get => base64SignatureImage;
			set => base64SignatureImage = value;
		}


		public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
		{
			// <SignatureInformation>
			//    <SigFieldId>1</SigFieldId>
			//    ....
			// </SignatureInformation>
			writer.WriteStartElement("SignatureInformation");

			// SigFieldId and UserHostAddress go to WriteElement without a check, unlike the dates,
			// image and additional information, which are omitted when unset.
			XmlUtils.WriteElement(writer, "SigFieldId", SigFieldId);

			if(ReceiverInformation != null)
				ReceiverInformation.AppendToDocument(writer, outputDefinition);

			XmlUtils.WriteElement(writer, "UserHostAddress", UserHostAddress);

			if(SentDateTime != DateTime.MinValue)
				XmlUtils.WriteElement(writer, "SentDateTime", SentDateTime);

			if(SignedDateTime != DateTime.MinValue)
				XmlUtils.WriteElement(writer, "SignedDateTime", SignedDateTime);

			// Base64-encoded Signature Image
			if(!string.IsNullOrWhiteSpace(Base64SignatureImage))
				XmlUtils.WriteElement(writer, "SignatureImage", Base64SignatureImage);


			if(AdditionalInformation != null &&
				AdditionalInformation.Count > 0)
			{
				// The wrapper is written only when at least one pair exists; each pair becomes an
				// AdditionalInformation element with the key as attribute and the value as text,
				// in list order.
				writer.WriteStartElement("AdditionalInformations");

				foreach(var kvp in AdditionalInformation)
				{
					writer.WriteStartElement("AdditionalInformation");

					writer.WriteAttributeString("key", kvp.Key);
					writer.WriteString(kvp.Value);

					writer.WriteEndElement();
				}

				writer.WriteEndElement();
			}

			writer.WriteEndElement();
		}

		public static SignatureInformation FromXElement(XElement root)
		{
			if(root == null)
				return null;

			var si = new SignatureInformation
			{
					UserHostAddress     = XmlUtils.GetValue(root, "UserHostAddress", false),
					ReceiverInformation = ReceiverInformation.FromXElement(root.Element("ReceiverInformation")),
					SigFieldId          = XmlUtils.GetValue(root, "SigFieldId", false)
			};

			DateTime value;

			value = XmlUtils.GetDateTimeValue(root, "SentDateTime", DateTime.MinValue);
			// Only a date other than MinValue is assigned, so otherwise the field keeps its unset
			// marker.
			if(value != DateTime.MinValue)
				si.SentDateTime = value;

            value = XmlUtils.GetDateTimeValue(root, "SignedDateTime", DateTime.MinValue);
			if(value != DateTime.MinValue)
				si.SignedDateTime = value;

			// AdditionalInformation (optional)
			XElement additionalInformations = root.Element("AdditionalInformations");

			if(additionalInformations != null)
			{
				// Pairs are appended in document order and duplicate keys are kept, matching how
				// the writer emits them.
				foreach(XElement additionalInformation in additionalInformations.Elements("AdditionalInformation"))
				{
					string key   = XmlUtils.GetAttributeValue(additionalInformation, "key");
					string value2 = additionalInformation.Value;

					si.AdditionalInformation.Add(new KeyValuePair<string, string>(key, value2));
				}
			}

			si.Base64SignatureImage = XmlUtils.GetValue(root, "SignatureImage", (string) null);

			return si;
		}

		public IList<KeyValuePair<string, string>> TextsToList()
		{
			var list = new List<KeyValuePair<string, string>>();
			if(ReceiverInformation != null)
				list.AddRange(ReceiverInformation.AsList());
			list.Add(new KeyValuePair<string, string>("User Host Address", UserHostAddress));
			// Dates use the invariant culture, so an unset date appears as 01/01/0001 00:00:00
			// rather than being skipped as in AppendToDocument.
			list.Add(new KeyValuePair<string, string>("Document sent at",  SentDateTime.ToString(CultureInfo.InvariantCulture)));
			list.Add(new KeyValuePair<string, string>("Document signed at",  SignedDateTime.ToString(CultureInfo.InvariantCulture)));

			// The null check is needed because the AdditionalInformation setter accepts null; the
			// pairs come last, after the receiver's entries and the fixed labels.
			if(AdditionalInformation != null)
				list.AddRange(AdditionalInformation);
			return list;
		}
	}
}
