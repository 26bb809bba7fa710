/*
 * Shows a modal file dialog from the property grid and returns either the chosen file's path or
 * its whole content as a Base64 string. The filter and the Base64 choice are fixed by the
 * constructor, which generated subclasses call with arguments built by FileSelectorValuesProvider.
 * EditValue uses XmlEditorControl to find the owner form for the dialog, so that property must be
 * set before editing starts.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;

using System.Drawing.Design;

namespace quateza.Sdk.WinFormControls.XmlEditor.ValuesEditor
{
  /// <summary>
  /// UIEditor to be used for FileSelectorValues
  /// </summary>
  public abstract class FileSelectorEditor : AbstractValuesUITypeEditor
  {
    private Boolean b64Data;
    private String filter;

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="filter">Format is "Pictures|*.pic;*.jpg;*.bmp"</param>
    public FileSelectorEditor(Boolean b64Data, String filter)
    {
      B64Data_init(b64Data);
      Filter_init(filter);
    }

    public Boolean B64Data
    {
      get { return b64Data; }
    }

    private void B64Data_init(Boolean value)
    {
      this.b64Data = value;
    }

    public String Filter
    {
      get { return filter; }
    }

    private void Filter_init(String value)
    {
      this.filter = value;
    }

    /// <summary>
    /// On cancel, or on any exception while showing the dialog or reading the file, the incoming
    /// value is returned unchanged, so the property keeps its old content.
    /// </summary>
    public override Object EditValue(ITypeDescriptorContext context, IServiceProvider provider, Object value)
    {
      using (OpenFileDialog openFileDialog = new OpenFileDialog())
      {
        try
        {
          openFileDialog.Title = "Select file ...";
          openFileDialog.Filter = Filter;
          openFileDialog.Multiselect = false;
          openFileDialog.CheckFileExists = true;

          if (openFileDialog.ShowDialog(this.XmlEditorControl.FindForm()) == DialogResult.OK)
          {
            // In Base64 mode the whole file is read into memory before encoding, so large files
            // cost memory equal to their size plus the encoded text.
            return B64Data ?
              Convert.ToBase64String(File.ReadAllBytes(openFileDialog.FileName)) :
              openFileDialog.FileName;
          }
        }
        catch (Exception ex)
        {
          MessageBox.Show(
            null,
            "Error when trying to base64 encode selected file: " + ex,
            "Encode Error",
            MessageBoxButtons.OK,
            MessageBoxIcon.Error);
        }

        return value;
      }
    }

    public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
    {
      // Modal makes the property grid show a button whose click calls EditValue.
      return UITypeEditorEditStyle.Modal;
    }
  }
}
