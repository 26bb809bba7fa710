/// <summary>
/// Lets the user pick one existing file in a borderless form and choose between two options for it.
/// The constructor sets translated captions and, when asked, opens the file browser once the form
/// is shown. The path box is read-only, so its text changes only through browsing. Each change runs
/// OnFilePathChanged, which sets the radios and the OK button. Callers read GetFilePath and
/// IsSecondOptionSelected after the OK or Cancel result.
/// </summary>
internal sealed class FilePickerDialog : AccentForm {
    private HoverImageLabel optionsLabel;
    private BorderedTextBox filePathTextBox;
    private FlatRadioButton firstOptionRadio;
    private FlatRadioButton secondOptionRadio;
    private HoverImageLabel titleLabel;
    private StyledFlowPanel buttonPanel;
    private ThemedButton.PrimaryStyle okButton;
    private ThemedButton.MutedStyle cancelButton;
    private ImagePanel secondOptionImage;
    private ImagePanel firstOptionImage;
    private StateImageButton browseButton;
    private System.ComponentModel.IContainer components = null;
    public FilePickerDialog(PendingRequest request, bool browseOnShow) : base(request) {
        InitializeComponent();
        titleLabel.Text = Translator.Translate(StringResolver.GetString(-378087522), StringResolver.GetString(-378131266));
        okButton.Text = Translator.Translate(StringResolver.GetString(-378133771));
        cancelButton.Text = Translator.Translate(StringResolver.GetString(-378131209));
        optionsLabel.Text = Translator.Translate(StringResolver.GetString(-378087522), StringResolver.GetString(-378087515));
        firstOptionRadio.Text = Translator.Translate(StringResolver.GetString(-378087522), StringResolver.GetString(-378087500));
        secondOptionRadio.Text = Translator.Translate(StringResolver.GetString(-378087522), StringResolver.GetString(-378087861));
        if (browseOnShow) {
            // Browsing waits for Shown so the file browser opens over a visible form, which
            // ShowDialog then uses as its owner.
            Shown += new System.EventHandler(OnDialogShown);
        }
        InitializeForm();
    }
    public string GetFilePath() {
        return filePathTextBox.Text;
    }
    public bool IsSecondOptionSelected() {
        // Enabled is tested as well, so a radio left checked while disabled, as after a missing
        // file, counts as not selected.
        return secondOptionRadio.Checked && secondOptionRadio.Enabled;
    }
    private void OnDialogShown(object sender, System.EventArgs e) {
        OnBrowseClick(browseButton, System.EventArgs.Empty);
    }
    private void OnCancelClick(object sender, System.EventArgs e) {
        DialogResult = System.Windows.Forms.DialogResult.Cancel;
    }
    private void OnOkClick(object sender, System.EventArgs e) {
        DialogResult = System.Windows.Forms.DialogResult.OK;
    }
    private void OnBrowseClick(object sender, System.EventArgs e) {
        System.Windows.Forms.OpenFileDialog dialog = new System.Windows.Forms.OpenFileDialog();
        // The configured start folder is trimmed and applied only when it is non-empty.
        string initialDirectory = AppConfiguration.GlobalConfig.__n4040efa73718e7474261fbc0().__n73ffa2b5aef0e783ee0a7623().__n3726b58e18c6bba58826c572().Value.Trim();
        if (!string.IsNullOrEmpty(initialDirectory)) {
            dialog.InitialDirectory = initialDirectory;
        }
        dialog.Multiselect = false;
        dialog.CheckFileExists = true;
        dialog.CheckPathExists = true;
        dialog.ValidateNames = false;
        // Cancelling the browser leaves the path, and with it the radios and OK button, as they
        // were.
        if (dialog.ShowDialog(this) == System.Windows.Forms.DialogResult.OK) {
            filePathTextBox.Text = dialog.FileName;
        }
    }
    private void OnFilePathChanged(object sender, System.EventArgs e) {
        bool fileExists = filePathTextBox.Text.Length > 0 && System.IO.File.Exists(filePathTextBox.Text);
        // Example: a supported existing file ends with the second radio checked and enabled and
        // the first unchecked but still enabled. An unsupported existing file keeps the first
        // radio checked and the second disabled.
        if (fileExists) {
            secondOptionRadio.Checked = false;
            secondOptionRadio.Enabled = false;
            firstOptionRadio.Checked = true;
            firstOptionRadio.Enabled = true;
            if (PdfAttachmentManager.IsSupportedFile(filePathTextBox.Text)) {
                secondOptionRadio.Checked = true;
                secondOptionRadio.Enabled = true;
                firstOptionRadio.Checked = false;
            }
        } else {
            // A missing file disables both radios without clearing their checks.
            firstOptionRadio.Enabled = false;
            secondOptionRadio.Enabled = false;
        }
        okButton.Enabled = fileExists;
    }
    protected override void Dispose(bool disposing) {
        if (disposing && components != null) {
            components.Dispose();
        }
        base.Dispose(disposing);
    }
    /// <summary>
    /// Designer layout. The path box is read-only and wired to OnFilePathChanged, and the first
    /// radio starts checked with both radios disabled.
    /// </summary>
    private void InitializeComponent() {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FilePickerDialog));
        optionsLabel = new HoverImageLabel();
        filePathTextBox = new BorderedTextBox();
        firstOptionRadio = new FlatRadioButton();
        secondOptionRadio = new FlatRadioButton();
        titleLabel = new HoverImageLabel();
        buttonPanel = new StyledFlowPanel();
        okButton = new ThemedButton.PrimaryStyle();
        cancelButton = new ThemedButton.MutedStyle();
        secondOptionImage = new ImagePanel();
        firstOptionImage = new ImagePanel();
        browseButton = new StateImageButton();
        buttonPanel.SuspendLayout();
        this.SuspendLayout();
        optionsLabel.AutoSize = true;
        optionsLabel.BackColor = SkinDocument.White;
        optionsLabel.SetBackColorName(StringResolver.GetString(-378126756));
        optionsLabel.ForeColor = SkinDocument.Ink;
        optionsLabel.SetForeColorName(StringResolver.GetString(-378126767));
        optionsLabel.Location = new System.Drawing.Point(31, 92);
        optionsLabel.Margin = new System.Windows.Forms.Padding(0, 7, 0, 0);
        optionsLabel.Name = StringResolver.GetString(-378087846);
        optionsLabel.Size = new System.Drawing.Size(52, 13);
        optionsLabel.TabIndex = 1;
        optionsLabel.Text = StringResolver.GetString(-378087830);
        filePathTextBox.BackColor = SkinDocument.White;
        filePathTextBox.SetBackColorKey(StringResolver.GetString(-378126756));
        filePathTextBox.ForeColor = SkinDocument.Ink;
        filePathTextBox.SetForeColorKey(StringResolver.GetString(-378126767));
        filePathTextBox.Location = new System.Drawing.Point(34, 53);
        filePathTextBox.Name = StringResolver.GetString(-378087814);
        filePathTextBox.ReadOnly = true;
        filePathTextBox.Size = new System.Drawing.Size(302, 20);
        filePathTextBox.TabIndex = 3;
        filePathTextBox.TextChanged += new System.EventHandler(OnFilePathChanged);
        firstOptionRadio.AutoSize = true;
        firstOptionRadio.BackColor = SkinDocument.White;
        firstOptionRadio.SetBackColorName(StringResolver.GetString(-378126756));
        firstOptionRadio.Checked = true;
        firstOptionRadio.Enabled = false;
        firstOptionRadio.ForeColor = SkinDocument.Ink;
        firstOptionRadio.SetForeColorName(StringResolver.GetString(-378126767));
        firstOptionRadio.Location = new System.Drawing.Point(243, 112);
        firstOptionRadio.Name = StringResolver.GetString(-378087928);
        firstOptionRadio.Size = new System.Drawing.Size(87, 17);
        firstOptionRadio.TabIndex = 0;
        firstOptionRadio.TabStop = true;
        firstOptionRadio.Text = StringResolver.GetString(-378087906);
        firstOptionRadio.UseVisualStyleBackColor = false;
        secondOptionRadio.AutoSize = true;
        secondOptionRadio.BackColor = SkinDocument.White;
        secondOptionRadio.SetBackColorName(StringResolver.GetString(-378126756));
        secondOptionRadio.Enabled = false;
        secondOptionRadio.ForeColor = SkinDocument.Ink;
        secondOptionRadio.SetForeColorName(StringResolver.GetString(-378126767));
        secondOptionRadio.Location = new System.Drawing.Point(89, 112);
        secondOptionRadio.Name = StringResolver.GetString(-378087894);
        secondOptionRadio.Size = new System.Drawing.Size(99, 17);
        secondOptionRadio.TabIndex = 1;
        secondOptionRadio.Text = StringResolver.GetString(-378087880);
        secondOptionRadio.UseVisualStyleBackColor = false;
        titleLabel.BackColor = SkinDocument.White;
        titleLabel.SetBackColorName(StringResolver.GetString(-378126756));
        titleLabel.Dock = System.Windows.Forms.DockStyle.Top;
        titleLabel.Font = new System.Drawing.Font(StringResolver.GetString(-378131058), 13f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
        titleLabel.ForeColor = SkinDocument.SlateDark;
        titleLabel.SetForeColorName(StringResolver.GetString(-378131055));
        titleLabel.Location = new System.Drawing.Point(30, 0);
        titleLabel.Margin = new System.Windows.Forms.Padding(0);
        titleLabel.Name = StringResolver.GetString(-378131037);
        titleLabel.Size = new System.Drawing.Size(358, 40);
        titleLabel.TabIndex = 17;
        titleLabel.Text = StringResolver.GetString(-378087738);
        titleLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        buttonPanel.BackColor = SkinDocument.White;
        buttonPanel.SetBackColorName(StringResolver.GetString(-378126756));
        buttonPanel.SetBackgroundImagePath(string.Empty);
        buttonPanel.Controls.Add(okButton);
        buttonPanel.Controls.Add(cancelButton);
        buttonPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
        buttonPanel.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
        buttonPanel.ForeColor = SkinDocument.Ink;
        buttonPanel.SetForeColorName(StringResolver.GetString(-378126767));
        buttonPanel.Location = new System.Drawing.Point(30, 247);
        buttonPanel.Margin = new System.Windows.Forms.Padding(0);
        buttonPanel.Name = StringResolver.GetString(-378130983);
        buttonPanel.Size = new System.Drawing.Size(358, 35);
        buttonPanel.TabIndex = 19;
        okButton.Anchor = System.Windows.Forms.AnchorStyles.None;
        okButton.Location = new System.Drawing.Point(275, 3);
        okButton.Name = StringResolver.GetString(-378130718);
        okButton.Size = new System.Drawing.Size(80, 23);
        okButton.TabIndex = 17;
        okButton.Text = StringResolver.GetString(-378130949);
        okButton.UseVisualStyleBackColor = false;
        okButton.Click += new System.EventHandler(OnOkClick);
        cancelButton.Anchor = System.Windows.Forms.AnchorStyles.None;
        cancelButton.Location = new System.Drawing.Point(189, 3);
        cancelButton.Name = StringResolver.GetString(-378130698);
        cancelButton.Size = new System.Drawing.Size(80, 23);
        cancelButton.TabIndex = 16;
        cancelButton.Text = StringResolver.GetString(-378130897);
        cancelButton.UseVisualStyleBackColor = false;
        cancelButton.Click += new System.EventHandler(OnCancelClick);
        secondOptionImage.BackColor = SkinDocument.White;
        secondOptionImage.SetBackColorKey(StringResolver.GetString(-378126756));
        secondOptionImage.BackgroundImage = (System.Drawing.Image)resources.GetObject(StringResolver.GetString(-378087723));
        secondOptionImage.SetImageKey(StringResolver.GetString(-378087793));
        secondOptionImage.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
        secondOptionImage.ForeColor = SkinDocument.Ink;
        secondOptionImage.SetForeColorKey(StringResolver.GetString(-378126767));
        secondOptionImage.Location = new System.Drawing.Point(89, 135);
        secondOptionImage.Name = StringResolver.GetString(-378087791);
        secondOptionImage.Size = new System.Drawing.Size(131, 100);
        secondOptionImage.TabIndex = 20;
        firstOptionImage.BackColor = SkinDocument.White;
        firstOptionImage.SetBackColorKey(StringResolver.GetString(-378126756));
        firstOptionImage.BackgroundImage = (System.Drawing.Image)resources.GetObject(StringResolver.GetString(-378087749));
        firstOptionImage.SetImageKey(StringResolver.GetString(-378089125));
        firstOptionImage.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
        firstOptionImage.ForeColor = SkinDocument.Ink;
        firstOptionImage.SetForeColorKey(StringResolver.GetString(-378126767));
        firstOptionImage.Location = new System.Drawing.Point(243, 135);
        firstOptionImage.Name = StringResolver.GetString(-378089090);
        firstOptionImage.Size = new System.Drawing.Size(131, 100);
        firstOptionImage.TabIndex = 21;
        browseButton.BackColor = SkinDocument.White;
        browseButton.SetNormalCaption(StringResolver.GetString(-378126756));
        browseButton.SetDisabledImage((System.Drawing.Image)resources.GetObject(StringResolver.GetString(-378089202)));
        browseButton.SetCheckedCaption(StringResolver.GetString(-378089172));
        browseButton.SetPressedImage((System.Drawing.Image)resources.GetObject(StringResolver.GetString(-378089014)));
        browseButton.SetFocusCaption(StringResolver.GetString(-378088983));
        browseButton.Location = new System.Drawing.Point(342, 38);
        browseButton.Name = StringResolver.GetString(-378089084);
        browseButton.SetNormalImage((System.Drawing.Image)resources.GetObject(StringResolver.GetString(-378089068)));
        browseButton.SetDisabledCaption(StringResolver.GetString(-378089032));
        browseButton.Size = new System.Drawing.Size(46, 49);
        browseButton.TabIndex = 22;
        browseButton.SetDisabledTextColor(SkinDocument.Silver);
        browseButton.SetPressedCaption(StringResolver.GetString(-378127291));
        browseButton.SetNormalTextColor(SkinDocument.Ink);
        browseButton.SetHoverCaption(StringResolver.GetString(-378126767));
        browseButton.UseVisualStyleBackColor = false;
        browseButton.Click += new System.EventHandler(OnBrowseClick);
        this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.BackColor = SkinDocument.White;
        ClientSize = new System.Drawing.Size(418, 282);
        ControlBox = false;
        this.Controls.Add(browseButton);
        this.Controls.Add(firstOptionImage);
        this.Controls.Add(secondOptionImage);
        this.Controls.Add(firstOptionRadio);
        this.Controls.Add(optionsLabel);
        this.Controls.Add(secondOptionRadio);
        this.Controls.Add(filePathTextBox);
        this.Controls.Add(buttonPanel);
        this.Controls.Add(titleLabel);
        this.ForeColor = SkinDocument.Ink;
        FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
        MaximizeBox = false;
        MinimizeBox = false;
        this.Name = StringResolver.GetString(-378087522);
        this.Padding = new System.Windows.Forms.Padding(30, 0, 30, 0);
        ShowIcon = false;
        ShowInTaskbar = false;
        buttonPanel.ResumeLayout(false);
        this.ResumeLayout(false);
        this.PerformLayout();
    }
}
