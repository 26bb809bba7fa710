namespace quateza.WorkstepController.Types.FormFilling
{
	using System;
	using System.Xml;
	using System.Xml.Linq;

	/// <summary>
	/// Form-field fill for a check box: the base fill data followed by an IsChecked element.
	/// </summary>
	public class CheckBoxFill : PdfFormFill
	{
		public const String XmlRoot = CheckBox.XmlRoot;

		public CheckBoxFill()
			: base()
		{
		}

		public CheckBoxFill(XElement root)
			: base(root)
		{
		}

		/// <summary>
		/// Defines whether the check box shall be checked.
		/// </summary>
		public bool IsChecked { get; set; }

		public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
		{
			if (outputDefinition.AddXmlComments)
			{
				writer.WriteComment("This element contains data (values) which shall be filled in a specific PDF form field for check boxes");
			}

			this.AppendComment(writer, outputDefinition.AddXmlComments);

			writer.WriteStartElement(CheckBoxFill.XmlRoot);

			base.AppendToDocument(writer, outputDefinition);

			WorkstepConfigurationParser.WriteElement(writer, "IsChecked", this.IsChecked);

			writer.WriteEndElement();
		}

		internal static CheckBoxFill FromXElement(XElement checkBoxElement)
		{
			if (checkBoxElement != null)
			{
				CheckBoxFill checkBoxFill = new CheckBoxFill(checkBoxElement);
				checkBoxFill.IsChecked = WorkstepConfigurationParser.GetBoolValue(checkBoxElement, "IsChecked", false);
				return checkBoxFill;
			}
			return null;
		}
	}
}
