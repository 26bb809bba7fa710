/*
 * Carries the signatures that start an external signing process. Reading builds one Signature from
 * each unqualified signature child. Writing opens the root element and lets each Signature append
 * its own element in array order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace quateza.WorkstepController.Types.Signing.ExternalSigningProcess
{
	public class StartExternalSigningProcessConfiguration : ConfigElement
	{
		public const string XmlRoot = "StartExternalSigningProcessConfiguration";

		private Signature[] signatures;

		public StartExternalSigningProcessConfiguration()
		{ }

		public Signature[] Signatures
		{
			get { return this.signatures; }
			set { this.signatures = value; }
		}

		public static StartExternalSigningProcessConfiguration FromXElement(XElement root)
		{
			if (root == null)
			{
				return null;
			}

			if (!root.Name.LocalName.Equals(XmlRoot))
			{
				return null;
			}

			var stepResult = new StartExternalSigningProcessConfiguration();

			// Matches only children named signature with no namespace. No matches gives an empty
			// array, not null.
			IEnumerable<XElement> signaturesXml = root.Elements(Signature.XmlRoot);
			// Each child goes through the Signature XML constructor, which applies its defaults
			// and then parses the element.
			stepResult.Signatures = signaturesXml.Select((x) => new Signature(x)).ToArray();

			return stepResult;
		}

		public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
		{
			writer.WriteStartElement(XmlRoot);

			// Signatures must be set before writing. A null array throws NullReferenceException in
			// the foreach.
			foreach (var signature in Signatures)
			{
				signature.AppendToDocument(writer, outputDefinition);
			}
			
			writer.WriteEndElement();
		}
	}
}
