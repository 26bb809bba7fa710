using log4net;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using quateza.Sdk.WinFormControls.Dialogs;

internal sealed partial class ImagePicker : UserControl, IExecutable
{
    /// <summary>
    /// The logger name is the same resolved string used for the control name and as the translation
    /// section.
    /// </summary>
    private static readonly ILog Log = LogManager.GetLogger(StringResolver.GetString(-378132737));

    #region Private members

    /// <summary>
    /// Folder with the default images (Optional)
    /// </summary>
    public static string DefaultImageFolder;

    /// <summary>
    /// Folder with the user's own images, also the target of imported files
    /// </summary>
    public static string UserImageFolder;

    /// <summary>
    /// Name of the back color, applied on the next paint
    /// </summary>
    private string _backColorName;

    /// <summary>
    /// Name of the fore color, applied on the next paint
    /// </summary>
    private string _foreColorName;

    private object[] _fileList;

    /// <summary>
    /// Stores selected file image data
    /// </summary>
    private Image _selectedImage;

    /// <summary>
    /// Stores selected file path
    /// </summary>
    private string _selectedPath;

    /// <summary>
    /// Need to update the colors on the next paint
    /// </summary>
    private bool _needToUpdateColor = true;

    #endregion

    #region Public members

    /// <summary>
    /// initialize
    /// </summary>
    public ImagePicker()
    {
        InitializeComponent();
        try
        {
            // The import button needs an existing user folder; an exception from the folder check
            // also disables it.
            this._btnUploadDefaultFile.Enabled = !string.IsNullOrEmpty(UserImageFolder) && Directory.Exists(UserImageFolder);
        }
        catch
        {
            this._btnUploadDefaultFile.Enabled = false;
        }

        this._btnUploadDefaultFile.Text = Translator.Translate(StringResolver.GetString(-378132737), StringResolver.GetString(-378132854));
        this.RightToLeft = RightToLeft.Inherit;
        try
        {
            // If the current language cannot be read, the list falls back to left-to-right.
            _fileSelector.RightToLeft = Translator.GetCurrentLanguage().Rtl ? RightToLeft.Yes : RightToLeft.No;
        }
        catch (Exception ex)
        {
            Log.Error("Exception", ex);
            _fileSelector.RightToLeft = RightToLeft.No;
        }
        // The list is filled from the static folders as they are at construction, so they must be
        // set before the control is created.
        Reload();
    }

    /// <summary>
    ///Disable the client upload func
    /// </summary>
    public void DisableBrowse()
    {
        this._btnUploadDefaultFile.Enabled = false;
    }

    /// <summary>
    /// Reloads the images into the list
    /// </summary>
    public void Reload()
    {
        // Loading, then filling, then clearing the selection is the order; images from a previous
        // load are replaced without being disposed.
        LoadFileList();
        FillItems();
        _selectedImage = null;
        // Setting index -1 raises the change handler, which reports an empty selection.
        this._fileSelector.SelectedIndex = -1;
    }

    /// <summary>
    /// Gets fileselector highlight color
    /// </summary>
    /// <returns></returns>
    public Color GetListBackColor()
    {
        return this._fileSelector.GetHighlightColor();
    }

    /// <summary>
    /// fileselector highlight color
    /// </summary>
    /// <param name="value"></param>
    public void SetListBackColor(Color value)
    {
        this._fileSelector.SetHighlightColor(value);
    }

    /// <summary>
    /// Gets formcontrol backcolor
    /// </summary>
    /// <returns></returns>
    public Color GetBaseBackColor()
    {
        return base.BackColor;
    }

    /// <summary>
    /// formcontrol backcolor, also for the inner controls
    /// </summary>
    /// <param name="value"></param>
    public void SetBackColors(Color value)
    {
        // The inner controls get the same color so no panel keeps the designer's white.
        base.BackColor = value;
        this._fileSelector.BackColor = value;
        this._picturePanel.BackColor = value;
        this._content.BackColor = value;
    }
    #endregion


    #region Inner members

    /// <summary>
    /// fill signature list
    /// </summary>
    private void FillItems()
    {
        this._fileSelector.Items.Clear();
        this._fileSelector.Items.AddRange(this._fileList);
    }

    /// <summary>
    /// Get files from the folders
    /// </summary>
    private void LoadFileList()
    {
        List<Image> signatureList = new List<Image>();

        try
        {
            // Each folder has its own try, so a failure on the default folder still lets the user
            // folder load.
            if (!string.IsNullOrEmpty(DefaultImageFolder) && Directory.Exists(DefaultImageFolder))
            {
                signatureList.AddRange(this.ReadImage(DefaultImageFolder));
            }
        }
        catch (Exception ex)
        {
            Log.Error("Exception", ex);
        }

        try
        {
            // When both folders are the same path, the images are read only once, so nothing is
            // listed twice; the check is an exact, case-sensitive string comparison.
            if (!string.IsNullOrEmpty(UserImageFolder) && UserImageFolder != DefaultImageFolder && Directory.Exists(UserImageFolder))
            {
                signatureList.AddRange(this.ReadImage(UserImageFolder));
            }
        }
        catch (Exception ex)
        {
            Log.Error("Exception", ex);
        }

        this._fileList = signatureList.ToArray();
    }

    /// <summary>
    /// Gets selected image
    /// </summary>
    /// <returns></returns>
    public Image GetSelectedImage()
    {
        return _selectedImage;
    }

    /// <summary>
    /// Handler of the image selection changed
    /// </summary>
    private event EventHandler<ValueEventArgs<KeyValuePair<string, Image>>> SelectionChanged;

    /// <summary>
    /// Bind event
    /// </summary>
    /// <param name="eventHandler"></param>
    public void AddSelectionHandler(EventHandler<ValueEventArgs<KeyValuePair<string, Image>>> eventHandler)
    {
        this.SelectionChanged += eventHandler;
    }

    /// <summary>
    /// Unbind event
    /// </summary>
    /// <param name="eventHandler"></param>
    public void RemoveSelectionHandler(EventHandler<ValueEventArgs<KeyValuePair<string, Image>>> eventHandler)
    {
        this.SelectionChanged -= eventHandler;
    }

    /// <summary>
    /// Handler of the sigcombobox changed
    /// And raise signaturechanged event
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void HandleSelectedIndexChanged(object sender, EventArgs e)
    {
        // A cleared selection or a non-Image item reports a null path and null image, but
        // _selectedImage keeps its previous value.
        if (this._fileSelector.SelectedIndex == -1 || !(this._fileSelector.SelectedItem is Image))
        {
            if (this.SelectionChanged != null)
            {
                this.SelectionChanged(this, new ValueEventArgs<KeyValuePair<string, Image>>(new KeyValuePair<string, Image>(null, null)));

            }
            return;
        }

        this._selectedImage = this._fileSelector.SelectedItem as Image;

        // The path comes from the Tag that ReadImage set.
        this._selectedPath = this._selectedImage.Tag as string;

        if (this.SelectionChanged != null)
        {
            this.SelectionChanged(this,
                new ValueEventArgs<KeyValuePair<string, Image>>(
                    new KeyValuePair<string, Image>(this._selectedPath, _selectedImage)));

        }
    }

    /// <summary>
    /// Copies a file chosen by the user into the user's folder and reloads the list
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void HandleUploadDefaultFile(object sender, EventArgs e)
    {
        // The button can still be clicked after the folder was unset, so this return guards that
        // case.
        if (string.IsNullOrEmpty(UserImageFolder))
        {
            return;
        }

        OpenFileDialog dialog = new OpenFileDialog();
        dialog.CheckFileExists = true;
        dialog.CheckPathExists = true;
        dialog.Filter = StringResolver.GetString(-378134150);
        dialog.Multiselect = false;
        if (dialog.ShowDialog(this) != DialogResult.OK)
        {
            return;
        }

        // The file could have been removed between choosing it and this check.
        if (!File.Exists(dialog.FileName))
        {
            MessageBoxes.Show(this,
                Translator.Translate(StringResolver.GetString(-378132737), StringResolver.GetString(-378134414)),
                Translator.Translate(StringResolver.GetString(-378134101)),
                MessageBoxButtons.OK, MessageBoxIcon.Hand);
            return;
        }

        try
        {
            string targetPath = Path.Combine(UserImageFolder, Path.GetFileName(dialog.FileName));
            int counter = 0;
            // The name gets a resolved separator and a counter until it is free; with a.png
            // already present, tries run with counters 0, 1, 2 and so on.
            while (File.Exists(targetPath))
            {
                targetPath = Path.Combine(UserImageFolder, Path.GetFileNameWithoutExtension(dialog.FileName))
                    + StringResolver.GetString(-378134057) + counter.ToString() + Path.GetExtension(dialog.FileName);
                counter++;
            }
            // File.Copy without overwrite fails if a file with the same name shows up after the
            // loop.
            File.Copy(dialog.FileName, targetPath);
            // Reload shows the copied file but clears the selection.
            Reload();
        }
        catch (UnauthorizedAccessException ex)
        {
            Log.Error(StringResolver.GetString(-378134033), ex);
            MessageBoxes.Show(this,
                Translator.Translate(StringResolver.GetString(-378132737), StringResolver.GetString(-378134143)),
                Translator.Translate(StringResolver.GetString(-378134101)),
                MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }
        catch (Exception ex)
        {
            Log.Error(StringResolver.GetString(-378134085), ex);
            MessageBoxes.Show(this,
                Translator.Translate(StringResolver.GetString(-378132737), StringResolver.GetString(-378134417)),
                Translator.Translate(StringResolver.GetString(-378134101)),
                MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }
    }

    #region Overridden methods

    protected override void OnPaintBackground(PaintEventArgs e)
    {
        // Colors are applied lazily at paint time; both overrides call Execute so the first paint
        // of either kind applies them.
        Execute();
        base.OnPaintBackground(e);
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        Execute();
        base.OnPaint(e);
    }

    #endregion
    #endregion

    public void Execute()
    {
        // The flag limits the work to once per color change, not every paint.
        if (!_needToUpdateColor)
        {
            return;
        }
        SetBackColors(SkinDocument.GetColorOrDefault(GetBackColorName(), SkinDocument.White));
        ForeColor = SkinDocument.GetColorOrDefault(GetForeColorName(), SkinDocument.Ink);
        _fileSelector.Execute();
        _btnUploadDefaultFile.Execute();
        _needToUpdateColor = false;
    }
}
