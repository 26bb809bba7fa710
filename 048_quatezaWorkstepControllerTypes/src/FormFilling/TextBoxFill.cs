/*
 * Converts one text box's fill value to and from a "textBox" XML element. It works the same way as
 * the other form fills: the base class writes and reads the shared content, and this class adds a
 * single Value child. Writing and reading must agree on that child's name.
 */
namespace quateza.WorkstepController.Types.FormFilling
{
	using System;
	using System.Xml;
	using System.Xml.Linq;
	using quateza.WorkstepController.Types;

	public class TextBoxFill : PdfFormFill
	{
		public const String XmlRoot = "textBox";

		public TextBoxFill()
			: base()
		{
		}

		public TextBoxFill(XElement root)
			: base(root)
		{
		}

		/// <summary>
		/// Gets or sets the value of the text box: e.g. "This is the stuff"
		/// </summary>
		public string Value { get; set; }

		public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
		{
			if (outputDefinition.AddXmlComments)
			{
				writer.WriteComment("This element contains data (values) which shall be filled in a specific PDF form field for text boxes");
			}

			// Called before the start element, so its output sits in front of the text box
			// element.
			this.AppendComment(writer, outputDefinition.AddXmlComments);

			writer.WriteStartElement(TextBoxFill.XmlRoot);

			// The shared base content is written inside the element before the Value child.
			base.AppendToDocument(writer, outputDefinition);

			if (outputDefinition.AddXmlComments)
			{
				writer.WriteComment("This element defines what should be filled into the text box. Also the only text in case when it is e.g. read only");
			}

			WorkstepConfigurationParser.WriteElement(writer, "Value", this.Value);

			writer.WriteEndElement();

		}

		/// <summary>
		/// Returns null when the element is null. Otherwise the base constructor parses the shared
		/// part and Value is read afterwards.
		/// </summary>
		public static TextBoxFill FromXElement(XElement root)
		{
			if (root != null)
			{
				TextBoxFill textBoxFill = new TextBoxFill(root);
				textBoxFill.Value = WorkstepConfigurationParser.GetValue(root, "Value", false);
				return textBoxFill;
			}
			return null;
		}

	}
}
