/*
 * Converts the fill data for one radio button group to and from a "radioButtonGroup" XML element.
 * When writing, it opens the element, lets the base class write its shared content, and then adds
 * a SelectedItemId child. When reading, it builds the base part from the element and then reads
 * that same child by name, so both methods must use the same child name.
 */
namespace quateza.WorkstepController.Types.FormFilling
{
	using System;
	using System.Xml;
	using System.Xml.Linq;
	using quateza.WorkstepController.Types;

	public class RadioButtonGroupFill : PdfFormFill
	{
		public const String XmlRoot = "radioButtonGroup";

		public RadioButtonGroupFill()
			: base()
		{
		}

		public RadioButtonGroupFill(XElement root)
			: base(root)
		{
		}

		/// <summary>
		/// /// Defines the ID of the radio button' which shall be checked. 
		/// If null then none will be checked. 
		/// If there is no element with exactly this ID, then none will be checked.
		/// </summary>
		public string SelectedItemId { get; set; }

		public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
		{
			if (outputDefinition.AddXmlComments)
			{
				writer.WriteComment("This element contains data (values) which shall be filled in a specific PDF form / group");
			}

			// Because this runs before WriteStartElement, anything it writes appears ahead of the
			// group element, not inside it.
			this.AppendComment(writer, outputDefinition.AddXmlComments);

			writer.WriteStartElement(RadioButtonGroupFill.XmlRoot);

			// The base content goes first inside the element, so SelectedItemId always comes after
			// it.
			base.AppendToDocument(writer, outputDefinition);

			if (outputDefinition.AddXmlComments)
			{
				writer.WriteComment("This element defines the ID of the radio button which shall be checked. If there is no element with exactly this ID, then none will be checked. If null or emtpy, none will be checked.");
			}

			WorkstepConfigurationParser.WriteElement(writer, "SelectedItemId", this.SelectedItemId);

			writer.WriteEndElement();
		}

		/// <summary>
		/// A null element gives null rather than an empty group, so callers must check the result.
		/// </summary>
		internal static RadioButtonGroupFill FromXElement(XElement radioButtonGroupElement)
		{
			if (radioButtonGroupElement != null)
			{
				RadioButtonGroupFill radioButtonGroup = new RadioButtonGroupFill(radioButtonGroupElement);
				radioButtonGroup.SelectedItemId = WorkstepConfigurationParser.GetValue(radioButtonGroupElement, "SelectedItemId", false);
				return radioButtonGroup;
			}
			return null;
		}

	}
}
