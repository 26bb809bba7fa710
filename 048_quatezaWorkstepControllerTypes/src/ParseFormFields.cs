using System;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;

using quateza.WorkstepController.Types.Extensions;

namespace quateza.WorkstepController.Types
{
	/// <summary>
	/// This task will automatically parse the PDFs' form fields, convert them into TASKS and return them in
	/// the CompletionInformation. See Enums.FormGroup to understand/configure the hierarchy/structure of the
	/// fields.
	/// </summary>
	public class ParseFormFields : ConfigElement
	{
		/// <summary>
		/// This is the root element of the parse Form Fields configuration.
		/// </summary>
		public const string XmlRoot = "ParseFormFields";

		public ParseFormFields()
		{ }

		/// <summary>
		/// If enabled then parsed tasks of type RemoteSigning and RemoteSigningIndirect will also get the Required
		/// attribute set in cases where the form field was required i.e. AcroField.Common.FF_REQUIRED flag is set.
		/// </summary>
		public bool MapRequiredFieldsToRequiredTask { get; set; }

		/// <summary>
		/// <para>NOTE: THIS MUST BE SET TO TRUE FOR THE REST OF THIS CONFIG ELEMENT TO BE TAKEN INTO ACCOUNT.</para>
		/// <para>Indicates if form field parsing should be applied or not. The rest of the config parse strings
		/// elements are only taken into account when this is set to true.</para>
		/// </summary>
		public bool Parse { get; set; }

		/// <summary>
		/// Specifies how to structure form fields in resulting hosting response.
		/// </summary>
		public Enums.FormGroups FormsGrouping { get; set; }

		/// <summary>
		/// Changes the content of the CompletionInformation.ExmlData entry by removing prettification.
		/// </summary>
		public bool ReturnSimplifiedConfig { get; set; }

		/// <summary>
		/// Gets or sets whether the keep existing value flag is added.
		/// </summary>
		public bool AddKeepExistingValueFlag { get; set; }

		/// <inheritdoc/>
		public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
		{
			if (outputDefinition.AddXmlComments)
			{
				writer.WriteComment("This task will automatically parse the PDFs' form fields, convert them into TASKS and return them in the CompletionInformation.");
				writer.WriteComment("See Enums.FormGroup to understand/configure the hierarchy/structure of the fields.");
				writer.WriteComment("***************************************************************************************");
				writer.WriteComment("!!!THIS MUST BE SET TO TRUE FOR THE REST OF THE CONFIG ELEMENTS TO BE TAKEN INTO ACCOUNT");
				writer.WriteComment("Specifies how to structure form fields in resulting hosting response (Enums.FormGroups).");
			}

			writer.WriteStartElement(ParseFormFields.XmlRoot);

			// Booleans are written as lowercase "true" or "false".
			writer.WriteAttributeString(
				"mapRequiredFieldsToRequiredTask",
				this.MapRequiredFieldsToRequiredTask ? "true" : "false");

			writer.WriteAttributeString(
				"formsGrouping",
				Enum.GetName(typeof(Enums.FormGroups), FormsGrouping));

			writer.WriteAttributeString(
				"returnSimplifiedConfig",
				this.ReturnSimplifiedConfig ? "true" : "false");

			writer.WriteAttributeString(
				"addKeepExistingValueFlag",
				this.AddKeepExistingValueFlag ? "true" : "false");

			// The Parse flag is stored as the element's text, not as an attribute. FromXElement
			// reads it from root.Value.
			writer.WriteString(
				this.Parse ? "true" : "false");

			writer.WriteEndElement();
		}

		/// <summary>
		/// A null root gives an instance with every flag false and the default grouping, not null.
		/// </summary>
		internal static ParseFormFields FromXElement(XElement root)
		{
			var result = new ParseFormFields();
			if (root != null)
			{
				// Reads the element's text content, which is where AppendToDocument writes the
				// Parse flag.
				result.Parse = XmlUtils.GetBoolValue(root.Value);

				result.MapRequiredFieldsToRequiredTask = XmlUtils.GetAttributeBoolValue(
					root,
					"mapRequiredFieldsToRequiredTask",
					false);

				result.ReturnSimplifiedConfig = root.GetAttributeBoolValue(
					"returnSimplifiedConfig",
					false);

				result.AddKeepExistingValueFlag = root.GetAttributeBoolValue(
					"addKeepExistingValueFlag",
					false);

				var formsGrouping = root.GetAttributeValue("formsGrouping", null);

				// A missing or empty formsGrouping gives the enum value 0. A non-empty value is
				// parsed ignoring case.
				if (!string.IsNullOrEmpty(formsGrouping))
				{
					result.FormsGrouping = (Enums.FormGroups)
						XmlUtils.EnumParse(
							typeof(Enums.FormGroups),
							formsGrouping,
							true);
				}
				else
				{
					result.FormsGrouping = 0 ;
				}
			}
			return result;
		}
	}
}
