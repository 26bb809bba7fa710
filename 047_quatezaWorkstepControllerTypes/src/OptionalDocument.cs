/*
 * Reads and writes the list of documents that a workstep marks as optional.
 * OptionalDocuments.FromXElement builds one OptionalDocument per direct child element, and each
 * one parses its own DocRefNumber and InitialState attributes. AppendToDocument writes the same
 * list back out in order, so a parsed list serializes to the element names it was read from.
 * Explanatory XML comments are written only when the OutputDefinition asks for them.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;
using static quateza.WorkstepController.Types.WorkstepConfigurationParser;

namespace quateza.WorkstepController.Types
{
	public class OptionalDocument : ConfigElement
	{
		public const string XmlRoot = "OptionalDocument";
		private const string XmlInitialState = "InitialState";

		public int DocRefNumber { get; set; }
		public Enums.DocumentStates InitialState { get; set; }

		public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
		{
			if (outputDefinition.AddXmlComments)
			{
				writer.WriteComment(string.Format("A single optional document."));
                writer.WriteComment("Attribute 'DocRefNumber': defines the document to be optional.");
				writer.WriteComment("Attribute 'InitialState': defines the initial state of the document. Possible values: '" +
				                    Enum.GetName(typeof(Enums.DocumentStates), Enums.DocumentStates.Enabled) +
				                    "': the document is enabled, '" +
				                    Enum.GetName(typeof(Enums.DocumentStates), Enums.DocumentStates.Disabled) + "': the document is disabled");
			}

			writer.WriteStartElement(XmlRoot);
			// XmlConvert formats the number without regard to culture, so a value such as 3 is
			// written as "3".
			writer.WriteAttributeString("DocRefNumber", System.Xml.XmlConvert.ToString(DocRefNumber));
            // The enum member name, for example Disabled, is written, which is the text the
            // parsing constructor hands to EnumParse.
            writer.WriteAttributeString(XmlInitialState, Enum.GetName(typeof(Enums.DocumentStates), InitialState));
			writer.WriteEndElement();
		}

		public OptionalDocument()
		{
			
		}
		public OptionalDocument(XElement root)
		{
			DocRefNumber = WorkstepConfigurationParser.GetAttributeIntValue(root, "DocRefNumber");
            InitialState = (Enums.DocumentStates)EnumParse(typeof(Enums.DocumentStates), WorkstepConfigurationParser.GetAttributeValue(root, XmlInitialState), true);
		}
	}

	public class OptionalDocuments : ConfigElement
	{
		public const string XmlRoot = "OptionalDocuments";

		public List<OptionalDocument> Documents { get; set; }

		public OptionalDocuments()
		{
			// Starts empty, so AppendToDocument still writes an empty OptionalDocuments element
			// when nothing was added.
			Documents = new List<OptionalDocument>();
		}

		public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
		{
			if (outputDefinition.AddXmlComments)
			{
				writer.WriteComment("Documents in a workstep can be set optional. If a document is set optional it can be disabled by the client. For a disabled documents the defined tasks can not be done.");
			}

			writer.WriteStartElement(XmlRoot);
			foreach (var optionalDocument in Documents)
			{
				optionalDocument.AppendToDocument(writer, outputDefinition);
			}
			writer.WriteEndElement();
		}

		public static OptionalDocuments FromXElement(XElement root)
		{
			// A missing element gives null rather than an empty list. Only direct children named
			// OptionalDocument are read; any other children are ignored.
			if (root == null) return null;
			var result = new OptionalDocuments();
			var optionalDocumentElements = root.Elements(OptionalDocument.XmlRoot);
			foreach (var optionalDocument in optionalDocumentElements)
			{
				result.Documents.Add(new OptionalDocument(optionalDocument));
			}
			return result;
		}
	}
}
