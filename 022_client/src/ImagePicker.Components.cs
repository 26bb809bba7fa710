using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

internal sealed partial class ImagePicker
{
    #region Components

    private System.Windows.Forms.TableLayoutPanel _content;

    private ImageListBox _fileSelector;

    private System.Windows.Forms.Panel _picturePanel;

    private ThemedButton.MutedStyle _btnUploadDefaultFile;

    #endregion

    #region Components' utilities

    /// <summary>
    /// Get known signature files in directory
    /// </summary>
    /// <param name="dir"></param>
    /// <returns></returns>
    private IEnumerable<Image> ReadImage(string dir)
    {
        System.IO.DirectoryInfo info = new System.IO.DirectoryInfo(dir);
        List<Image> signatureList = new List<Image>();

        // Only the top folder is scanned; a file that fails to load as an image is skipped without
        // a log entry.
        foreach (var sigFile in info.GetFiles(StringResolver.GetString(-378132843), System.IO.SearchOption.TopDirectoryOnly))
        {
            try
            {
                var signature = Image.FromFile(sigFile.FullName);
                //We stores the fullpath in the tag
                signature.Tag = sigFile.FullName;

                signatureList.Add(signature);
            }
            catch
            {
            }
        }
        // Every returned Image keeps its file open until the image is disposed.
        return signatureList.ToArray();
    }

    #endregion

    #region Events

    /// <summary>
    /// Gets the name of the back color
    /// </summary>
    public string GetBackColorName()
    {
        return _backColorName;
    }

    /// <summary>
    /// Sets the name of the back color, applied on the next paint
    /// </summary>
    public void SetBackColorName(string value)
    {
        // Null is stored as empty, so the color lookup falls back to its default.
        _backColorName = value ?? string.Empty;
        _needToUpdateColor = true;
        // Refresh forces a paint, and the paint overrides call Execute, which applies the new
        // color.
        this.Refresh();
    }

    /// <summary>
    /// Gets the name of the fore color
    /// </summary>
    public string GetForeColorName()
    {
        return _foreColorName;
    }

    /// <summary>
    /// Sets the name of the fore color, applied on the next paint
    /// </summary>
    public void SetForeColorName(string value)
    {
        _foreColorName = value ?? string.Empty;
        _needToUpdateColor = true;
        this.Refresh();
    }

    public void SelectFirst()
    {
        // An empty list is left with no selection.
        if (this._fileSelector.Items.Count > 0)
        {
            this._fileSelector.SelectedIndex = 0;
        }
    }
    #endregion
}
