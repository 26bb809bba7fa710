/*
 * Represents the empty result of finishing an external signing process. The element carries no
 * data, so reading only checks its local name and writing emits an empty element.
 */
using System.Xml;
using System.Xml.Linq;

namespace quateza.WorkstepController.Types.Signing.ExternalSigningProcess
{
	public class FinishExternalSigningProcessResult : ConfigElement
	{
		public const string XmlRoot = "FinishExternalSigningProcessResult";
		public FinishExternalSigningProcessResult() 
		{ }


		public static FinishExternalSigningProcessResult FromXElement(XElement root)
		{
			if (root == null)
			{
				return null;
			}

			// Any namespace is accepted; only the local name must match.
			if (!root.Name.LocalName.Equals(XmlRoot))
			{
				return null;
			}
			
			var stepResult = new FinishExternalSigningProcessResult
			{
			};
			
			return stepResult;
		}

		public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
		{
			writer.WriteStartElement(XmlRoot);

			writer.WriteEndElement();
		}
	}
}
