/*
 * Carries the request id that identifies an external signing process to be finished. It is read
 * from and written to a single element whose name is checked by local name only.
 */
using System.Xml;
using System.Xml.Linq;

namespace quateza.WorkstepController.Types.Signing.ExternalSigningProcess
{
	public class FinishExternalSigningProcessConfiguration : ConfigElement
	{
		public const string XmlRoot = "FinishExternalSigningProcessConfiguration";
		private string requestId;
		
		public FinishExternalSigningProcessConfiguration() 
		{ }

		public string RequestId
		{
			get
			{
				return this.requestId;
			}
			set
			{
				this.requestId = value;
			}
		}

		public static FinishExternalSigningProcessConfiguration FromXElement(XElement root)
		{
			if (root == null)
			{
				return null;
			}

			// Only the local name is compared, so the element is accepted in any namespace.
			if (!root.Name.LocalName.Equals(XmlRoot))
			{
				return null;
			}

			var stepResult = new FinishExternalSigningProcessConfiguration
			{
				RequestId = XmlUtils.GetValue(root, Signature.NAMESPACE_RequestId, false)
			};

			return stepResult;
		}

		public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
		{
			writer.WriteStartElement(XmlRoot);

			XmlUtils.WriteElement(writer, Signature.NAMESPACE_RequestId, this.RequestId);

			writer.WriteEndElement();
		}
	}
}
