/*
 * Configures a combo box choice field. The base ToField calls IsMultiselectAllowed, which returns
 * false here, so more than one IsSelected item is rejected. It then calls GetValue for an explicit
 * value and SetFlags after the options are written.
 */
#region Directives

using pdftron.PDF;
using quateza.Sdk.Pdf.Exceptions;

#endregion

namespace quateza.Sdk.Pdf.PdfForms
{
	public class PdfFormComboBox : PdfFormChoice
	{
		private bool _isEditable;

		/// <summary>
		///     Gets or sets whether this combobox may be edited by the form's user.
		/// </summary>
		public bool IsEditable
		{
			get { return _isEditable; }
			set { _isEditable = value; }
		}

		private string _value;

		public string Value
		{
			get { return _value; }
			set { _value = value; }
		}

		#region Protected Methods

		protected internal override void SetFlags(Field field)
		{
			field.SetFlag(Field.Flag.e_combo, true);
			// e_edit follows IsEditable, so a read-only box has the flag explicitly cleared.
			field.SetFlag(Field.Flag.e_edit, IsEditable);
		}

		#endregion

		#region Compare Methods

		internal override bool IsValidDuplicate(object obj)
		{
			if (!base.IsValidDuplicate(obj))
				return false;

			if (!(obj is PdfFormComboBox combo))
				return false;
			if (IsEditable != combo.IsEditable
			    || Value != combo.Value)
				return false;
			return true;
		}

		protected internal override bool IsMultiselectAllowed()
		{
			return false;
		}

		protected internal override string GetValue()
		{
			// A read-only box with a Value fails here. An editable box returns Value, which the
			// base class rejects if any item is also IsSelected.
			if (!IsEditable && !string.IsNullOrEmpty(Value))
				throw new AddPdfFormsConfigurationException("Form field " + Id +
				                                            " is not editable (readonly) but provides a value to place in the box. Since this field is read-only this value would be ignored.");
			return IsEditable ? Value : null;
		}

		#endregion
	}
}
