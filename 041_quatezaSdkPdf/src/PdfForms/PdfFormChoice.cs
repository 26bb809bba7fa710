#region Directives

using pdftron.PDF;
using pdftron.SDF;
using System;
using System.Collections.Generic;
using System.Linq;
using quateza.Sdk.Pdf.Exceptions;

#endregion

namespace quateza.Sdk.Pdf.PdfForms
{
	/// <summary>
	///     Base class for list boxes and combo boxes.
	/// </summary>
	public abstract class PdfFormChoice : PdfForm
	{
		private List<PdfFormChoiceItem> _items;

		private FontSettings _parameters;

		/// <summary>
		///     Gets or sets the text items that are available for selection.
		/// </summary>
		public List<PdfFormChoiceItem> Items
		{
			get { return _items; }
			set { _items = value; }
		}

		/// <summary>
		///     Gets or sets the font settings that are applied to the appearance of this field.
		/// </summary>
		public FontSettings FontSettings
		{
			get { return _parameters; }
			set { _parameters = value; }
		}

		#region Private Methods

		/// <summary>
		///     Create the field appearance when complete layout is available.
		/// </summary>
		internal override void CreateFieldAppearance(PDFDoc doc, Field field, pdftron.PDF.Annots.Widget widget, Page page)
		{
			PdfForm.AddFont(doc, this.FontSettings, widget, field);

			field.RefreshAppearance();
		}

		/// <summary>
		///     Sets default flags of choices.
		/// </summary>
		protected internal abstract void SetFlags(Field field);

		/// <summary>
		///     Gets whether MultiSelect is enabled. This has to be overridden because this is done differently for list and combo
		///     boxes.
		/// </summary>
		protected internal abstract bool IsMultiselectAllowed();

		/// <summary>
		/// Validation runs before FieldCreate, so a rejected configuration throws before any field
		/// is added to the document.
		/// </summary>
		protected override Field ToField(PDFDoc pdfDoc)
		{
			// check general values
			if (string.IsNullOrEmpty(this.FontSettings?.FontName) || this.FontSettings.FontSize < 0)
				throw new AddPdfFormsConfigurationException("Form field " + Id +
				                                            " has not been configured properly.");
			// value specific settings are checked in implementing PdfFormComboBox/-ListBox

			// Check value and flag overflow on fields that do not allow multiple selections

			if (Items == null)
				throw new AddPdfFormsConfigurationException("Form field " + Id +
				                                            " has no items configured.");

			if (!IsMultiselectAllowed())
			{
				// Fields without multiselect accept zero or one item with IsSelected; two or more
				// throw.
				if (Items.Count(a => a.IsSelected) > 1)
					throw new AddPdfFormsConfigurationException("Form field " + Id +
					                                            " https://developers.pdftron.com/v4.6/pdf-net/forms/#comboboxes have exactly one default value.");
			}

			// Check for empty item keys and duplicate items

			var keyGroups = Items.GroupBy(a => a.Key)
			                     .SelectMany(a => a.Skip(1)); // Skip the first element in the groups
			// GroupBy keeps the first item of each key, so what remains are the repeats. Example:
			// keys A, B, A leave one item, and "A" is reported.
			var dupKeys = keyGroups.ToList();
			if (dupKeys.Count > 0)
				throw new AddPdfFormsConfigurationException("Form field " + Id +
				                                            " contains duplicate key \"" + dupKeys.First()
					                                            .Key + "\".");

			// Check for empty item keys
			if (Items.Count(a => string.IsNullOrEmpty(a.Key)) > 0)
				throw new AddPdfFormsConfigurationException("Form field " + Id +
				                                            " contains an ChoiceItem with empty Key.");

			if (this.FontSettings == null)
				throw new AddPdfFormsConfigurationException("Form field " + Id +
				                                            " has no font settings which are mandatory for list- and comboboxes.");

			// create the choice field

			var fieldChoice = pdfDoc.FieldCreate(Id, Field.Type.e_choice);

			var parent_field = PdfForm.GetParentField(fieldChoice);
			// Each /Opt entry is either the key as plain text or, when an export value exists, a
			// two-element array.
			var dictionary_array = parent_field.PutArray("Opt");

			var selected_options_strings = new List<string>();
			if (Items != null)
				foreach (var item in Items)
				{
					// add options
					if (string.IsNullOrEmpty(item.ExportValue))
					{
						dictionary_array.PushBackText(item.Key);
					}
					else
					{
						// The pair holds the export value first and the displayed key second, the
						// order PDF option pairs use.
						var single_dictionary = dictionary_array.PushBackArray();
						single_dictionary.PushBackText(item.ExportValue);
						single_dictionary.PushBackText(item.Key);
					}

					// selected item
					if (item.IsSelected)
						selected_options_strings.Add(item.Key);
				}

			// Only combo boxes can return a value here; list boxes always return null.
			var cv = GetValue();
			// overridden in PdfFormComboBox
			if (!string.IsNullOrEmpty(cv))
			{
				// An explicit value and IsSelected items are mutually exclusive, so the default is
				// never defined twice.
				if (selected_options_strings.Count > 0)
					throw new AddPdfFormsConfigurationException("Form field " + Id +
					                                            " cannot be provided with explicit value and default selection simultaneously.");
				fieldChoice.SetValue(cv);
			}
			else if (selected_options_strings.Count == 1)
			{
				fieldChoice.SetValue(selected_options_strings[0] ?? string.Empty);
			}
			else if (selected_options_strings.Count > 1)
			{
				// Several defaults are written straight into /V as an array of keys, one entry per
				// selected item.
				var optArr = parent_field.PutArray("V");
				foreach (var iKey in selected_options_strings)
					optArr.PushBackText(iKey);
			}

			// The subclass decides between the combo/edit flags and the multiselect flag.
			SetFlags(fieldChoice);
			return fieldChoice;
		}

		#endregion

		#region Public Methods

		/// <summary>
		///     Gets the value of the form field.
		/// </summary>
		protected internal abstract string GetValue();

		#endregion

		#region Compare Methods

		/// <summary>
		/// Duplicates must agree item by item and in the same order on key, export value and
		/// selection state.
		/// </summary>
		internal override bool IsValidDuplicate(object obj)
		{
			if (!base.IsValidDuplicate(obj))
				return false;

			if (!(obj is PdfFormChoice choice))
				return false;

			if (choice.Items.Count != Items.Count)
				return false;
			if (Items.Where((a, b) => !string.Equals(a.Key, choice.Items[b].Key)
			                          || !string.Equals(a.ExportValue, choice.Items[b].ExportValue)
			                          || a.IsSelected != choice.Items[b].IsSelected)
			         .Any())
				return false;
			return true;
		}

		#endregion
	}
}
