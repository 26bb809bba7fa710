#region Directives

#endregion

namespace quateza.Sdk.Pdf.PdfForms
{
	/// <summary>
	///     A selectable choice in a selection field (list box, combobox).
	/// </summary>
	public class PdfFormChoiceItem
	{
		/// <summary>
		/// Written to the option list and used as the default value when selected; must be
		/// non-empty and unique within its field.
		/// </summary>
		private string _key;

		/// <summary>
		///     Gets or sets the key that might be exported to text.
		/// </summary>
		public string Key
		{
			get { return _key; }
			set { _key = value; }
		}

		/// <summary>
		/// When empty, only the key goes into the option list.
		/// </summary>
		private string _exportValue;

		/// <summary>
		///     Gets or sets the value that might be returned in forms.
		/// </summary>
		public string ExportValue
		{
			get { return _exportValue; }
			set { _exportValue = value; }
		}

		private bool _selected;

		/// <summary>
		///     Gets or set whether this item is currently selected.
		/// </summary>
		public bool IsSelected
		{
			get { return _selected; }
			set { _selected = value; }
		}
	}
}
