/*
 * Configures a list box choice field. The base ToField checks IsMultiselectAllowed, which mirrors
 * IsMultiselect, so several IsSelected items are accepted only when it is true, and they are then
 * written as a V array. GetValue returns null, so the selection comes only from the items.
 */
using pdftron.PDF;

namespace quateza.Sdk.Pdf.PdfForms
{
	public class PdfFormListBox : PdfFormChoice
	{
		private bool _isMultiSelect;

		/// <summary>
		///     Gets or sets whether this list's user may select multiple items.
		/// </summary>
		public bool IsMultiselect
		{
			get { return _isMultiSelect; }
			set { _isMultiSelect = value; }
		}

		protected internal override void SetFlags(Field field)
		{
			field.SetFlag(Field.Flag.e_multiselect, IsMultiselect);
		}

		#region Compare Methods

		internal override bool IsValidDuplicate(object obj)
		{
			if (!base.IsValidDuplicate(obj))
				return false;

			if (!(obj is PdfFormListBox list))
				return false;

			return IsMultiselect == list.IsMultiselect;
		}

		protected internal override bool IsMultiselectAllowed()
		{
			return IsMultiselect;
		}

		protected internal override string GetValue()
		{
			return null;
		}

		#endregion
	}
}
