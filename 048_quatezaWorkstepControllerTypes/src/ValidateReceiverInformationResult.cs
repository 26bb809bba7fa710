/*
 * Groups up to one holder result, one remote signature result and any number of generic signing
 * plugin results under a single ValidateReceiverInformationResult element. FromXElement builds
 * each child through that child's own XElement constructor. AppendToDocument writes them back in a
 * fixed order: holder, then signature, then plugins. Unlike the child types, this container
 * neither checks its own element name when parsing nor emits an XML comment when writing.
 */
using System.Collections.Generic;
using System.Xml.Linq;

namespace quateza.WorkstepController.Types
{
	public class ValidateReceiverInformationResult : ConfigElement
	{
		public const string XmlRoot = "ValidateReceiverInformationResult";

		public ValidateHolderInformationResult ValidateHolderInformationResult { get; set; }
		public ValidateRemoteSignatureDataResult ValidateRemoteSignatureDataResult { get; set; }
		public List<ValidateGenericSigningPluginDataResult> ValidateGenericSigningPluginDataResults { get; set; } = new List<ValidateGenericSigningPluginDataResult>();

		public static ValidateReceiverInformationResult FromXElement(XElement root)
		{
			if (root == null)
			{
				return null;
			}

			var result = new ValidateReceiverInformationResult()
			{
				ValidateGenericSigningPluginDataResults = new List<ValidateGenericSigningPluginDataResult>(),
			};

			// Element returns only the first child with this name, so any extra holder or
			// signature elements are ignored. Plugin results are read with Elements, which keeps
			// every match in document order.
			var holderResultElement = root.Element(ValidateHolderInformationResult.XmlRoot);
			if (holderResultElement != null)
			{
				result.ValidateHolderInformationResult = new ValidateHolderInformationResult(holderResultElement);
			}

			var signatureResultElement = root.Element(ValidateRemoteSignatureDataResult.XmlRoot);
			if (signatureResultElement != null)
			{
				result.ValidateRemoteSignatureDataResult = new ValidateRemoteSignatureDataResult(signatureResultElement);
			}

			foreach (var pluginResultElement in root.Elements(ValidateGenericSigningPluginDataResult.XmlRoot))
			{
				result.ValidateGenericSigningPluginDataResults.Add(
								new ValidateGenericSigningPluginDataResult(pluginResultElement)
							);
			}

			return result;
		}

		public override void AppendToDocument(System.Xml.XmlWriter writer, OutputDefinition outputDefinition)
		{
			writer.WriteStartElement(XmlRoot);

			ValidateHolderInformationResult?.AppendToDocument(writer, outputDefinition);
			ValidateRemoteSignatureDataResult?.AppendToDocument(writer, outputDefinition);


			if (ValidateGenericSigningPluginDataResults != null)
			{
				foreach (var genericSigningPluginResult in ValidateGenericSigningPluginDataResults)
				{
					// Null entries in the list are skipped rather than written.
					genericSigningPluginResult?.AppendToDocument(writer, outputDefinition);
				}
			}

			writer.WriteEndElement();
		}
	}
}
