using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;

using quateza.WorkstepController.Types.Extensions;

namespace quateza.WorkstepController.Types.Modifications
{
	/// <summary>
	/// This object represents modified data
	/// </summary>
	public class ModificationData : ConfigElement
	{
		/// <summary>
		/// This is the root element of the modification data.
		/// </summary>
		public const string XmlRoot = "ModificationData";

		public ModificationData()
		{
			Items = new Dictionary<string, string>();
		}

		/// <summary>
		/// Each "data" child becomes one entry, keyed by its "key" attribute. A repeated key throws
		/// from Dictionary.Add.
		/// </summary>
		public ModificationData(XElement root) : this()
		{
			Id = root.GetAttributeValue("id");
			var dataFields = root.Elements("data");
			foreach (var dataField in dataFields)
			{
				Items.Add(dataField.GetAttributeValue("key"), dataField.Value);
			}
		}

		/// <summary>
		/// Gets or sets the identifier.
		/// </summary>
		public string Id { get; set; }

		/// <summary>
		/// Gets or sets the items.
		/// </summary>
		public Dictionary<string, string> Items { get; set; }

		/// <inheritdoc/>
		public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
		{
			if (outputDefinition.AddXmlComments)
			{
				writer.WriteComment("Identifies the data origin - usually modified form field data.");
			}
			writer.WriteStartElement(ModificationData.XmlRoot);
			writer.WriteAttributeString("id", Id);

			// Writes one "data" element per entry. Dictionary order is not guaranteed, so the
			// element order may differ between runs.
			foreach(var item in Items)
			{
				if (outputDefinition.AddXmlComments)
				{
					writer.WriteComment("The form field value into which the referenced payload data was modified");
				}

				writer.WriteStartElement("data");
				writer.WriteAttributeString("key", item.Key);
				writer.WriteString(item.Value);
				writer.WriteEndElement();
			}

			writer.WriteEndElement();
		}
	}
}
