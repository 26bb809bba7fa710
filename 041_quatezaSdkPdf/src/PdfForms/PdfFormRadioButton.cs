#region Directives

using pdftron.PDF;
using pdftron.PDF.Annots;
using pdftron.SDF;
using System;
using System.IO;
using quateza.Sdk.Pdf.Exceptions;

#endregion

namespace quateza.Sdk.Pdf.PdfForms
{
	/// <summary>
	/// One widget of a radio group; buttons sharing an Id share one field, each adding its own
	/// export value.
	/// </summary>
	public class PdfFormRadioButton : PdfForm
	{
		private bool _checked;

		/// <summary>
		///     Gets or sets whether the check box is checked or not by default.
		/// </summary>
		public bool IsChecked
		{
			get { return _checked; }
			set { _checked = value; }
		}

		private bool _selectAlongIdentical;

		/// <summary>
		///     Gets or sets whether check box is checked along with those that have the same id upon user click.
		/// </summary>
		public bool IsSelectInUnison
		{
			get { return _selectAlongIdentical; }
			set { _selectAlongIdentical = value; }
		}

		private bool _uncheck;

		/// <summary>
		///     Gets or sets whether check box can be unchecked by a second user choice.
		/// </summary>
		public bool IsToggleToOff
		{
			get { return _uncheck; }
			set { _uncheck = value; }
		}

		private string _radioGroupId;

		/// <summary>
		///     Gets or sets the name of the radio button group.
		/// </summary>
		public string GroupName
		{
			get { return _radioGroupId; }
			set { _radioGroupId = value; }
		}

		private string _radioValue;

		/// <summary>
		///     Gets or sets the export value of the radio button.
		/// </summary>
		public string ExportValue
		{
			get { return _radioValue; }
			set { _radioValue = value; }
		}

		private bool _checkbox;

		/// <summary>
		///     Gets or sets whether generic check box appearance instead of circular selection should be drawn.
		/// </summary>
		public bool HasCheckBoxAppearance
		{
			get { return _checkbox; }
			set { _checkbox = value; }
		}

		#region Protected Methods

		protected override Field ToField(PDFDoc pdfDoc)
		{
			if (!string.IsNullOrEmpty(Id))
			{
				// Reusing the existing field lets later buttons of the group attach to the same
				// field instead of creating a second one.
				var field = pdfDoc.GetField(Id);

				// add field if it does not exist
				if (field == null)
				{
					// field does not exist. Create it and set flags
					field = pdfDoc.FieldCreate(Id, Field.Type.e_radio);

					// The group flags are written only when the field is created, so the first
					// button of a group decides them.
					field.SetFlag(Field.Flag.e_radios_in_unison, IsSelectInUnison);
					field.SetFlag(Field.Flag.e_no_toggle_to_off, IsToggleToOff);
				}

				return field;
			}

			// Only reached when Id is empty; CheckFieldCreation fills Id from GroupName
			// beforehand.
			return null;
		}

		#endregion

		#region Private Methods

		/// <summary>
		///     Create the field appearance when complete layout is available.
		/// </summary>
		internal override void CreateFieldAppearance(PDFDoc doc, Field field, Widget widget, Page page)
		{
			var exportValue = ExportValue;
			if (!string.IsNullOrEmpty(exportValue))
				widget.SetActiveAppearanceState(IsChecked ? exportValue : "Off");

			// Builds normal and down streams for the export value state and for "Off"; that name
			// is why "Off" cannot be an export value.
			AssignRadioButtonAppearance(doc, page, widget, ExportValue);
		}

		/// <summary>
		///     Draw pseudo-radio button appearance using PDFTron path API.
		/// </summary>
		private static void AssignRadioButtonAppearance(PDFDoc pdfDoc, Page page, Widget widget, string value)
		{
			// Remove widget's existing appearance streams and state structure, if any
			widget.RemoveAppearance();

			// Create a new normal "On" appearance stream
			AssignRadioButtonAppearance(pdfDoc, page, widget, SdkResources.Get("RadioButtonOn.pdf"),
			                            Annot.AnnotationState.e_normal, value);
			// Create a new normal "Off" appearance stream
			AssignRadioButtonAppearance(pdfDoc, page, widget, SdkResources.Get("RadioButtonOff.pdf"),
			                            Annot.AnnotationState.e_normal, "Off");
			// Create a new down "On" appearance stream
			AssignRadioButtonAppearance(pdfDoc, page, widget, SdkResources.Get("RadioButtonDownOn.pdf"),
			                            Annot.AnnotationState.e_down, value);
			// Create a new down "Off" appearance stream
			AssignRadioButtonAppearance(pdfDoc, page, widget, SdkResources.Get("RadioButtonDownOff.pdf"),
			                            Annot.AnnotationState.e_down, "Off");

			var widgetObj = widget.GetSDFObj();
			// F 4 is the PDF Print annotation flag; H N sets no highlighting on click.
			widgetObj.PutNumber("F", 4);
			widgetObj.PutName("H", "N");

			// Create an appearance characteristics entry.
			var mk = widgetObj.PutDict("MK");
			mk.PutName("CA", "3");
			mk.PutNumber("IF", 1);

			// Single-component colors in gray: 0 gives a black border, 1 a white background.
			using (var fgColor = new ColorPt(0))
				widget.SetBorderColor(fgColor, 1);
			using (var bgColor = new ColorPt(1))
				widget.SetBackgroundColor(bgColor, 1);
		}

		/// <summary>
		///     Assigns an appearance based on form data.
		/// </summary>
		private static void AssignRadioButtonAppearance(PDFDoc pdfDoc, Page page, Widget widget, Stream source,
		                                                Annot.AnnotationState stateType, string value)
		{
			// All four state streams are placed at the same 18 by 18 size.
			PdfNetUtils.SetAppearance(pdfDoc, page, widget, source, stateType, value, 18, 18);
		}

		#endregion

		#region Compare Methods

		/// <summary>
		/// ExportValue and IsChecked are not compared, so buttons of one group with different
		/// export values still count as valid duplicates.
		/// </summary>
		internal override bool IsValidDuplicate(object obj)
		{
			if (!base.IsValidDuplicate(obj))
				return false;

			if (!(obj is PdfFormRadioButton button))
				return false;

			if (button.HasCheckBoxAppearance != HasCheckBoxAppearance)
				return false;
			if (button.IsSelectInUnison != IsSelectInUnison
			    || button.IsToggleToOff != IsToggleToOff
			    || !string.Equals(button.GroupName, GroupName))
				return false;
			if (!string.Equals(button.Id, Id))
				return false;

			return true;
		}

		#endregion

		#region Validation Methods

		/// <summary>
		/// Has to run before ToField, since it may set Id from GroupName.
		/// </summary>
		internal void CheckFieldCreation()
		{
			// When Id is set it must equal GroupName, because the field is looked up and created
			// by Id.
			if (!string.IsNullOrEmpty(Id) && !string.Equals(Id, GroupName))
				throw new AddPdfFormsConfigurationException("Form field " + Id +
				                                            " is not identical with GroupName property.");

			if (HasCheckBoxAppearance)
				throw new AddPdfFormsConfigurationException("Form field " + Id +
				                                            " is a RadioButton but has a checkbox appearance.");

			if (string.IsNullOrEmpty(Id))
			{
				if (string.IsNullOrEmpty(GroupName))
					throw new AddPdfFormsConfigurationException("Form field " + Id +
					                                            " has assigned neither Id nor GroupName. Cannot create radio button.");

				Id = GroupName;
			}

			if (string.IsNullOrEmpty(ExportValue))
				throw new AddPdfFormsConfigurationException("Form field " + Id +
				                                            " has no export value. Cannot create radio button.");
			// Compared ignoring case under the current culture, so "off" and "OFF" are rejected
			// too.
			if (string.Equals(ExportValue, "Off", StringComparison.CurrentCultureIgnoreCase))
				throw new AddPdfFormsConfigurationException("Form field " + Id +
				                                            " uses export value \"Off\" that is reserved to switch the field off.");
		}

		#endregion
	}
}
