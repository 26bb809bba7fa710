using System.Drawing.Design;

namespace quateza.Sdk.WinFormControls.XmlEditor.ValuesEditor
{
    /// <summary>
	/// <c>UITypeEditor</c> allows to convert a value from string to an 
	/// object and vice versa. MS-Properties grid uses this string-object conversion.
	/// </summary>
	public abstract class AbstractValuesUITypeEditor : UITypeEditor
	{
		/// <summary>
		/// Returns the Quateza Xml Editor Control instance that hosts the AbstractValuesUITypeEditor object.
		/// </summary>
		protected abstract XmlEditorControl XmlEditorControl { get; }

		/// <summary>
		/// Returns the data source object (typically <c>LicenseInformation</c>, or <c>SigPlus</c>
		/// object) 
		/// </summary>
		protected abstract object XmlEditorControlData { get; }
	}
}
