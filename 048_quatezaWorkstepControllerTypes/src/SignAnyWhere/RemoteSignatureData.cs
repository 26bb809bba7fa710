/*
 * Carries a signer's user id and device id for remote signing and round-trips them through the
 * remoteSignatureData element. FromXElement returns null for a null root instead of an empty
 * object. AppendToDocument writes its optional comment before the element rather than inside it,
 * and omits either child whose value is null, so a reader may find neither child present.
 */
using System.Xml;
using System.Xml.Linq;

namespace quateza.WorkstepController.Types.SignAnywhere
{
	public class RemoteSignatureData : ConfigElement
	{
		public const string XmlRoot = "remoteSignatureData";


		private string userId;



		private string deviceId;

		public string UserId
		{
			get => userId;
			set => userId = value;
		}

		public string DeviceId
		{
			get => deviceId;
			set => deviceId = value;
		}

		public static RemoteSignatureData FromXElement(XElement root)
		{
			return root == null ? null : new RemoteSignatureData()
			{
				UserId = XmlUtils.GetValue(root, "userId", true),
				DeviceId = XmlUtils.GetValue(root, "deviceId", true)
			};
		}


		public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
		{
			if(outputDefinition.AddXmlComments)
				writer.WriteComment("RemoteSignatureData");

			writer.WriteStartElement("remoteSignatureData");

			if(UserId != null)
			{
				WriteElement(writer, outputDefinition.AddXmlComments, 
					"userId", UserId, "UserId of signer");
			}


			if(DeviceId != null)
			{
				WriteElement(writer, outputDefinition.AddXmlComments, 
					"deviceId", DeviceId, "deviceId");
			}


			writer.WriteEndElement();
		}
	}
}
