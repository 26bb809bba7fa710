namespace quateza.Sdk.Pdf.PdfForms
{
	/// <summary>
	/// Value to fill into an existing field; each subclass sets FieldValueType in its constructor
	/// to match its own type.
	/// </summary>
	public abstract class PdfFormFieldValue
	{
		private string _key;

		/// <summary>
		///     Gets or sets the id of the form field who's value should be set.
		/// </summary>
		public string Key
		{
			get { return _key; }
			set { _key = value; }
		}

		private FieldValueTypes _fieldValueType;

		/// <summary>
		///     Gets or sets the field value type (i.e. which form field to receive).
		/// </summary>
		internal FieldValueTypes FieldValueType
		{
			get { return _fieldValueType; }
			set { _fieldValueType = value; }
		}
	}
}
