/*
 * Holds a list of ParsePdfStringsEntry items. They are read from the children of an entries node
 * and written back inside a ParsePdfStringsConfiguration element, with each entry writing its own
 * XML.
 */
using System.Collections.Generic;
using System.Linq;
using System.Collections.Concurrent;

using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;

using quateza.WorkstepController.Types;

namespace quateza.WorkstepController.Types.ParsePdfStrings
{
	public class ParsePdfStringsConfiguration : Types.ConfigElementRoot
	{
		public ParsePdfStringsConfiguration()
		{
			Entries = new List<ParsePdfStringsEntry>();
		}

		public ParsePdfStringsConfiguration(XElement root)
			:base (root)
		{
			// Every child element of entries becomes one entry, whatever its name, and the list
			// keeps document order.
			Entries = XmlUtils.GetNodes(root, "entries").Elements().Select(item => new ParsePdfStringsEntry(item)).ToList();
		}

		public List<ParsePdfStringsEntry> Entries { get; set; }

		public override void AppendToDocument(XmlWriter writer, Types.OutputDefinition outputDefinition)
		{
			writer.WriteStartElement("ParsePdfStringsConfiguration");
			// A null list writes no entries element, while an empty list writes an empty one.
			if (Entries != null)
			{
				writer.WriteStartElement("entries");
				foreach (var e in Entries)
				{
					e.AppendToDocument(writer, outputDefinition);
				}
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}
	}
}
