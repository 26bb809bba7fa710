/*
 * Names the list box items to select for the field in Key; the constructor tags the value ListBox.
 */
#region Directives

using System.Collections.Generic;

#endregion

namespace quateza.Sdk.Pdf.PdfForms
{
	public class PdfFormFieldValueListBox : PdfFormFieldValue
	{
		public PdfFormFieldValueListBox()
		{
			this.FieldValueType = FieldValueTypes.ListBox;
		}

		private List<string> _selectedItems;

		public List<string> SelectedItems
		{
			get { return _selectedItems; }
			set { _selectedItems = value; }
		}
	}
}
