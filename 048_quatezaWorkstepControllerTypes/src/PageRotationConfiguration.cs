using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;

using quateza.WorkstepController.Types.Extensions;

namespace quateza.WorkstepController.Types
{
	public class PageRotationConfiguration : ConfigElement
	{
		public PageRotationConfiguration()
		{
			this.Pages = new List<PageConfiguration>();
		}

		/// <summary>
		/// With a null root, Pages stays null, unlike the parameterless constructor, which sets an
		/// empty list.
		/// </summary>
		public PageRotationConfiguration(XElement root)
		{
			if(root != null)
			{
				this.Pages = new List<PageConfiguration>();
				// The angle is not checked here to be a multiple of 90.
				this.ClockwiseAngle = XmlUtils.GetIntValue(root, "clockwiseAngle");

				var pages = root.Element("Pages");
				if (pages != null)
				{
					// Only children named "Page" are read. Any other element under Pages is
					// ignored.
					var items = pages.Elements(PageConfiguration.XmlPage);
					foreach (var item in items)
					{
						if (item != null)
						{
							this.Pages.Add(PageConfiguration.FromXElement(item));
						}
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the list of pages to rotate.
		/// </summary>
		/// <value>
		/// The pages to rotate.
		/// </value>
		public List<PageConfiguration> Pages { get; set; }

		/// <summary>
		/// Gets or sets the clockwise angle (must be whole multiple of 90)
		/// </summary>
		/// <value>
		/// The angle in which the page must be rotated.
		/// </value>
		public int ClockwiseAngle { get; set; }

		/// <inheritdoc/>
		public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
		{
			if (outputDefinition.AddXmlComments)
			{
				writer.WriteComment("The configuration of the page rotation.");
			}

			writer.WriteStartElement("rotationConfiguration");
			if (outputDefinition.AddXmlComments)
			{
				// The line break is written inside the XML comment text.
				writer.WriteComment("The angle in which the page must be rotated. \r\nIt has to be a multiple of 90, can be positive or negative.");
			}
			writer.WriteElementString(
				"clockwiseAngle",
				XmlConvert.ToString(this.ClockwiseAngle));

			// The Pages wrapper is left out when the list is empty, and it reads back as an empty
			// list.
			if (Pages != null && Pages.Count > 0)
			{
				if (outputDefinition.AddXmlComments)
				{
					writer.WriteComment("The list of pages to rotate in the corresponding document.");
				}

				writer.WriteStartElement("Pages");
				foreach (var page in Pages)
				{
					page.AppendToDocument(writer, outputDefinition);
				}
				writer.WriteEndElement();
			}

			writer.WriteEndElement();
		}
	}
}
