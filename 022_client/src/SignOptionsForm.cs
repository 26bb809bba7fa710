/*
 * Collects the options for one signature: signer name, path, reason, sign method with an optional
 * tablet mode, and layout. The constructor that takes a path builds the controls, selects the
 * fixed or default sign method and fills in the translated texts. The constructor that takes a
 * field chains to it, then copies the field's values and locks the inputs when the field is signed
 * or not dirty. UpdateSignButton runs again on every name, path or tablet change and keeps OK
 * enabled only while the required inputs are present. ThemedLinkLabel applies skin colors lazily,
 * at paint time.
 */
using System;
using System.Windows.Forms;

using quateza.client.Classes.PdfHandling.Types;
using quateza.client.Classes.Utils;

internal sealed class SignOptionsForm : AccentForm
{
    /// <summary>
    /// Read by UpdateSignButton. While this is false, the OK button stays disabled whatever is
    /// typed.
    /// </summary>
    private bool signEnabled;

    private HoverImageLabel lblExpDate;
    private ComboBox2 cmbSignMethod;
    private HoverImageLabel lblSignMethod;
    private FlatCheckBox chkTablet;
    private BorderedTextBox txtChallenge;
    private HoverImageLabel lblChallenge;
    private ComboBox2 txtDisplayName;
    private BorderedTextBox txtValidUntil;
    private HoverImageLabel BootTimeLabel;
    private ComboBox2 cmbCertificate;
    private HoverImageLabel lblCertificate;
    private HoverImageLabel downloadSdkLink;
    private ThemedButton.MutedStyle btnCancel;
    private ThemedButton.PrimaryStyle btnEnter;
    private StyledFlowPanel pnlButtons;

    private System.ComponentModel.IContainer components = null;

    public SignOptionsForm(PendingRequest request, SignatureFieldModel field)
        : this(request, field.GetName())
    {
        if (field == null)
        {
            throw new ArgumentNullException("field");
        }

        // The field is editable only when it is not yet signed and is dirty.
        bool editable = !field.IsSigned() && field.GetDirty();
        SetSignEnabled(editable);

        txtDisplayName.Enabled = editable;
        cmbSignMethod.Enabled = editable;
        chkTablet.Enabled = editable;
        txtChallenge.Enabled = editable;
        txtValidUntil.Enabled = editable;
        cmbCertificate.Enabled = editable;

        if (field.HasValue() && !string.IsNullOrEmpty(field.GetValue()))
        {
            cmbCertificate.Text = field.GetValue();
        }

        if (!editable)
        {
            // The chained constructor already ran UpdateSignButton while signing was still
            // enabled, so the button is disabled explicitly here.
            btnEnter.Enabled = false;
        }

        txtChallenge.Text = field.GetContents();
        cmbSignMethod.Text = field.GetLabel();

        if (AppConfiguration.GlobalConfig.GetSettings().GetFixedSignMethod().Value != string.Empty)
        {
            bool selected = SignMethodItem.SelectMethodInCombo(cmbSignMethod, SignMethodParser.ParseSignMethod(AppConfiguration.GlobalConfig.GetSettings().GetFixedSignMethod().Value));
            // The combo stays usable only when the fixed method was found in it and the field is
            // editable. Otherwise it is disabled.
            cmbSignMethod.Enabled = selected & editable;
        }
        else
        {
            SignMethodItem.SelectMethodInCombo(cmbSignMethod, field.GetSignMethod());
        }

        // Set after the method is selected, as a changed selection clears the tablet box.
        chkTablet.Checked = field.GetRequiredMode() == SignatureFieldModel.SignItemKind.Tablet;
    }

    public SignOptionsForm(PendingRequest request, string path)
        : base(request)
    {
        InitializeComponent();

        SetSignEnabled(true);

        SignMethodItem.FillComboBox(cmbSignMethod, true, true, false, false);

        if (cmbSignMethod.Items.Count > 0)
        {
            // The first item is selected, then the selection moves to the configured default
            // method if one matches. For example, a default in the third item gives SelectedIndex
            // 2. Each change of SelectedIndex fires the handler that clears the tablet box and
            // works out again whether it is shown.
            cmbSignMethod.SelectedIndex = 0;

            int index = 0;
            foreach (object item in cmbSignMethod.Items)
            {
                SignMethodItem methodItem = item as SignMethodItem;
                if (methodItem != null && methodItem.SignMethod == AppConfiguration.GlobalConfig.GetDefaultSignMethod())
                {
                    cmbSignMethod.SelectedIndex = index;
                    break;
                }
                index++;
            }
        }

        if (AppConfiguration.GlobalConfig.GetSettings().GetFixedSignMethod().Value != string.Empty)
        {
            // The combo stays enabled only when SelectMethodInCombo reports that the fixed method
            // was selected.
            cmbSignMethod.Enabled = SignMethodItem.SelectMethodInCombo(cmbSignMethod, SignMethodParser.ParseSignMethod(AppConfiguration.GlobalConfig.GetSettings().GetFixedSignMethod().Value));
        }

        if (!string.IsNullOrEmpty(AppConfiguration.GlobalConfig.GetSettings().GetDefaultSignerName().Value))
        {
            // The name is filled in only when the default signer name setting is not empty.
            SetNameValue(AppConfiguration.GlobalConfig.GetSignerName());
        }

        lblChallenge.Text = Translator.Translate("S_SIGN_REASON");
        lblExpDate.Text = Translator.Translate("S_SIGN_NAME");
        lblSignMethod.Text = Translator.Translate("S_SIGN_METHOD");
        btnCancel.Text = Translator.Translate("U_CANCEL");
        btnEnter.Text = Translator.Translate("U_SIGN");
        chkTablet.Text = Translator.Translate("S_SIGN_TABLET");
        downloadSdkLink.Text = Translator.Translate("formLicenseChallenge", "lblTitle");
        BootTimeLabel.Text = Translator.Translate("S_SIGN_LOCATION");
        lblCertificate.Text = Translator.Translate("formLicenseChallenge", "lblCertificate");

        cmbCertificate.Items.AddRange(AppConfiguration.GetAllLayoutNames());

        InitializeForm();
        // The button state is computed now and again when the path is assigned below, because
        // setting txtValidUntil.Text raises TextChanged.
        UpdateSignButton();

        // Focus is set in the Shown event because a control can take focus only once the form is
        // visible.
        Shown += new EventHandler(OnShown);

        cmbCertificate.Text = "Default";
        txtValidUntil.Text = path;
    }

    public bool IsSignEnabled()
    {
        return signEnabled;
    }

    private void SetSignEnabled(bool value)
    {
        signEnabled = value;
    }

    private void OnShown(object sender, EventArgs e)
    {
        txtDisplayName.Focus();
    }

    /// <summary>
    /// Adds each node text that is not blank after trimming. A null selectTextValue becomes the
    /// first such text. If there are no such nodes and no value was given, the box is emptied.
    /// </summary>
    public void LoadNodeNames(TreeNodeCollection nodes, string selectTextValue)
    {
        foreach (TreeNode node in nodes)
        {
            if (!string.IsNullOrEmpty(node.Text.Trim()))
            {
                this.txtDisplayName.Items.Add(node.Text);

                if (selectTextValue == null)
                {
                    selectTextValue = node.Text;
                }
            }
        }
        this.txtDisplayName.Text = selectTextValue != null ? selectTextValue : string.Empty;
    }

    public string GetReasonText()
    {
        return txtChallenge.Text;
    }

    public string GetPathText()
    {
        // The text is trimmed, so a path made only of spaces counts as empty for the OK button.
        return txtValidUntil.Text.Trim();
    }

    public string GetNameValue()
    {
        return txtDisplayName.Text;
    }

    public void SetNameValue(string name)
    {
        txtDisplayName.Text = name;
    }

    public bool IsTabletChecked()
    {
        return chkTablet.Checked;
    }

    public string GetCertificateText()
    {
        return cmbCertificate.Text;
    }

    public SignMethod GetSelectedSignMethod()
    {
        // Requires a selected item. With none, SelectedItem is null and the call throws.
        return ((SignMethodItem)cmbSignMethod.SelectedItem).SignMethod;
    }

    private void OnCancelClick(object sender, EventArgs e)
    {
        DialogResult = DialogResult.Cancel;
    }

    /// <summary>
    /// When signing is disabled, OK is always disabled. With the tablet box checked, both a name
    /// and a path are needed; otherwise the path alone is enough. For example, with the tablet box
    /// checked, path "a.pdf" and an empty name, OK stays disabled.
    /// </summary>
    private void UpdateSignButton()
    {
        bool hasPath = GetPathText().Length > 0;
        bool hasName = txtDisplayName.Text.Length > 0;

        if (!IsSignEnabled())
        {
            btnEnter.Enabled = false;
        }
        else if (chkTablet.Checked)
        {
            btnEnter.Enabled = hasName && hasPath;
        }
        else
        {
            btnEnter.Enabled = hasPath;
        }
    }

    private void OnTextChanged(object sender, EventArgs e)
    {
        UpdateSignButton();
    }

    private void OnTabletCheckedChanged(object sender, EventArgs e)
    {
        UpdateSignButton();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    #region Windows Form Designer generated code
    /// <summary>
    /// Besides the layout, this wires up the events. A method change unchecks the tablet box. It
    /// then shows the box for TabletPOSinline, or for methods that SignHelper allows for tablet,
    /// but never for Ask. OK copies the name and sets DialogResult to OK, and Cancel sets it to
    /// Cancel.
    /// </summary>
    private void InitializeComponent()
    {
        this.lblExpDate = new HoverImageLabel();
        this.cmbSignMethod = new ComboBox2();
        this.lblSignMethod = new HoverImageLabel();
        this.chkTablet = new FlatCheckBox();
        this.txtChallenge = new BorderedTextBox();
        this.lblChallenge = new HoverImageLabel();
        this.txtDisplayName = new ComboBox2();
        this.txtValidUntil = new BorderedTextBox();
        this.BootTimeLabel = new HoverImageLabel();
        this.cmbCertificate = new ComboBox2();
        this.lblCertificate = new HoverImageLabel();
        this.downloadSdkLink = new HoverImageLabel();
        this.btnCancel = new ThemedButton.MutedStyle();
        this.btnEnter = new ThemedButton.PrimaryStyle();
        this.pnlButtons = new StyledFlowPanel();
        this.pnlButtons.SuspendLayout();
        this.SuspendLayout();
        // 
        // lblExpDate
        // 
        this.lblExpDate.AutoSize = true;
        this.lblExpDate.BackColor = SkinDocument.White;
        this.lblExpDate.SetBackColorName("Background");
        this.lblExpDate.ForeColor = SkinDocument.Ink;
        this.lblExpDate.SetForeColorName("Foreground");
        this.lblExpDate.Location = new System.Drawing.Point(34, 54);
        this.lblExpDate.Name = "lblExpDate";
        this.lblExpDate.Size = new System.Drawing.Size(37, 13);
        this.lblExpDate.TabIndex = 1;
        this.lblExpDate.Text = "Exp. Date:";
        // 
        // cmbSignMethod
        // 
        this.cmbSignMethod.BackColor = SkinDocument.White;
        this.cmbSignMethod.SetBackColorKey("Background");
        this.cmbSignMethod.DisplayMember = "DisplayName";
        this.cmbSignMethod.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.cmbSignMethod.ForeColor = SkinDocument.Ink;
        this.cmbSignMethod.SetForeColorKey("Foreground");
        this.cmbSignMethod.FormattingEnabled = true;
        this.cmbSignMethod.Location = new System.Drawing.Point(112, 172);
        this.cmbSignMethod.Name = "cmbSignMethod";
        this.cmbSignMethod.Size = new System.Drawing.Size(272, 21);
        this.cmbSignMethod.TabIndex = 8;
        this.cmbSignMethod.ValueMember = "DisplayName";
        this.cmbSignMethod.SelectedIndexChanged += new System.EventHandler((sender, e) =>
        {
            this.chkTablet.Checked = false;

            bool tabletPossible = false;
            if (GetSelectedSignMethod() != SignMethod.Ask && GetSelectedSignMethod() != SignMethod.TabletPOSinline)
            {
                tabletPossible = SignHelper.IsActionAllowed(GetSelectedSignMethod(), SignAction.Tablet);
            }
            else if (GetSelectedSignMethod() == SignMethod.TabletPOSinline)
            {
                tabletPossible = true;
            }

            this.chkTablet.Visible = tabletPossible;
        });
        // 
        // lblSignMethod
        // 
        this.lblSignMethod.AutoSize = true;
        this.lblSignMethod.BackColor = SkinDocument.White;
        this.lblSignMethod.SetBackColorName("Background");
        this.lblSignMethod.ForeColor = SkinDocument.Ink;
        this.lblSignMethod.SetForeColorName("Foreground");
        this.lblSignMethod.Location = new System.Drawing.Point(34, 175);
        this.lblSignMethod.Name = "lblSignMethod";
        this.lblSignMethod.Size = new System.Drawing.Size(43, 13);
        this.lblSignMethod.TabIndex = 7;
        this.lblSignMethod.Text = "Method:";
        // 
        // chkTablet
        // 
        this.chkTablet.AutoSize = true;
        this.chkTablet.BackColor = SkinDocument.White;
        this.chkTablet.SetBackColorKey("Background");
        this.chkTablet.ForeColor = SkinDocument.Ink;
        this.chkTablet.SetForeColorKey("Foreground");
        this.chkTablet.Location = new System.Drawing.Point(112, 199);
        this.chkTablet.Name = "chkTablet";
        this.chkTablet.Size = new System.Drawing.Size(86, 17);
        this.chkTablet.TabIndex = 9;
        this.chkTablet.Text = "Tablet";
        this.chkTablet.UseVisualStyleBackColor = false;
        this.chkTablet.Visible = false;
        this.chkTablet.CheckedChanged += new System.EventHandler(this.OnTabletCheckedChanged);
        // 
        // txtChallenge
        // 
        this.txtChallenge.BackColor = SkinDocument.White;
        this.txtChallenge.SetBackColorKey("Background");
        this.txtChallenge.ForeColor = SkinDocument.Ink;
        this.txtChallenge.SetForeColorKey("Foreground");
        this.txtChallenge.Location = new System.Drawing.Point(112, 104);
        this.txtChallenge.Multiline = true;
        this.txtChallenge.Name = "txtChallenge";
        this.txtChallenge.Size = new System.Drawing.Size(272, 62);
        this.txtChallenge.TabIndex = 6;
        // 
        // lblChallenge
        // 
        this.lblChallenge.AutoSize = true;
        this.lblChallenge.BackColor = SkinDocument.White;
        this.lblChallenge.SetBackColorName("Background");
        this.lblChallenge.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
        this.lblChallenge.ForeColor = SkinDocument.Ink;
        this.lblChallenge.SetForeColorName("Foreground");
        this.lblChallenge.Location = new System.Drawing.Point(34, 107);
        this.lblChallenge.Name = "lblChallenge";
        this.lblChallenge.Size = new System.Drawing.Size(60, 13);
        this.lblChallenge.TabIndex = 5;
        this.lblChallenge.Text = "Challenge:";
        // 
        // txtDisplayName
        // 
        this.txtDisplayName.BackColor = SkinDocument.White;
        this.txtDisplayName.SetBackColorKey("Background");
        this.txtDisplayName.DisplayMember = "DisplayName";
        this.txtDisplayName.ForeColor = SkinDocument.Ink;
        this.txtDisplayName.SetForeColorKey("Foreground");
        this.txtDisplayName.FormattingEnabled = true;
        this.txtDisplayName.Location = new System.Drawing.Point(112, 51);
        this.txtDisplayName.Name = "txtDisplayName";
        this.txtDisplayName.Size = new System.Drawing.Size(272, 21);
        this.txtDisplayName.TabIndex = 2;
        this.txtDisplayName.ValueMember = "DisplayName";
        this.txtDisplayName.TextChanged += new System.EventHandler(this.OnTextChanged);
        // 
        // txtValidUntil
        // 
        this.txtValidUntil.BackColor = SkinDocument.White;
        this.txtValidUntil.SetBackColorKey("Background");
        this.txtValidUntil.ForeColor = SkinDocument.Ink;
        this.txtValidUntil.SetForeColorKey("Foreground");
        this.txtValidUntil.Location = new System.Drawing.Point(112, 78);
        this.txtValidUntil.Name = "txtValidUntil";
        this.txtValidUntil.Size = new System.Drawing.Size(272, 20);
        this.txtValidUntil.TabIndex = 4;
        this.txtValidUntil.TextChanged += new System.EventHandler(this.OnTextChanged);
        // 
        // BootTimeLabel
        // 
        this.BootTimeLabel.AutoSize = true;
        this.BootTimeLabel.BackColor = SkinDocument.White;
        this.BootTimeLabel.SetBackColorName("Background");
        this.BootTimeLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
        this.BootTimeLabel.ForeColor = SkinDocument.Ink;
        this.BootTimeLabel.SetForeColorName("Foreground");
        this.BootTimeLabel.Location = new System.Drawing.Point(34, 81);
        this.BootTimeLabel.Name = "BootTimeLabel";
        this.BootTimeLabel.Size = new System.Drawing.Size(35, 13);
        this.BootTimeLabel.TabIndex = 3;
        this.BootTimeLabel.Text = "DisplayName";
        // 
        // cmbCertificate
        // 
        this.cmbCertificate.BackColor = SkinDocument.White;
        this.cmbCertificate.SetBackColorKey("Background");
        this.cmbCertificate.DisplayMember = "DisplayName";
        this.cmbCertificate.ForeColor = SkinDocument.Ink;
        this.cmbCertificate.SetForeColorKey("Foreground");
        this.cmbCertificate.FormattingEnabled = true;
        this.cmbCertificate.Location = new System.Drawing.Point(112, 223);
        this.cmbCertificate.Name = "cmbCertificate";
        this.cmbCertificate.Size = new System.Drawing.Size(272, 21);
        this.cmbCertificate.TabIndex = 13;
        this.cmbCertificate.ValueMember = "DisplayName";
        // 
        // lblCertificate
        // 
        this.lblCertificate.AutoSize = true;
        this.lblCertificate.BackColor = SkinDocument.White;
        this.lblCertificate.SetBackColorName("Background");
        this.lblCertificate.ForeColor = SkinDocument.Ink;
        this.lblCertificate.SetForeColorName("Foreground");
        this.lblCertificate.Location = new System.Drawing.Point(34, 225);
        this.lblCertificate.Name = "lblCertificate";
        this.lblCertificate.Size = new System.Drawing.Size(39, 13);
        this.lblCertificate.TabIndex = 14;
        this.lblCertificate.Text = "Layout:";
        // 
        // downloadSdkLink
        // 
        this.downloadSdkLink.BackColor = SkinDocument.White;
        this.downloadSdkLink.SetBackColorName("Background");
        this.downloadSdkLink.Dock = System.Windows.Forms.DockStyle.Top;
        this.downloadSdkLink.Font = new System.Drawing.Font("Microsoft Sans Serif", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
        this.downloadSdkLink.ForeColor = SkinDocument.SlateDark;
        this.downloadSdkLink.SetForeColorName("Highlight");
        this.downloadSdkLink.Location = new System.Drawing.Point(30, 0);
        this.downloadSdkLink.Margin = new System.Windows.Forms.Padding(0);
        this.downloadSdkLink.Name = "downloadSdkLink";
        this.downloadSdkLink.Size = new System.Drawing.Size(358, 40);
        this.downloadSdkLink.TabIndex = 15;
        this.downloadSdkLink.Text = "Signature";
        this.downloadSdkLink.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        // 
        // btnCancel
        // 
        this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.None;
        this.btnCancel.Location = new System.Drawing.Point(189, 3);
        this.btnCancel.Name = "btnCancel";
        this.btnCancel.Size = new System.Drawing.Size(80, 23);
        this.btnCancel.TabIndex = 16;
        this.btnCancel.Text = "Cancel";
        this.btnCancel.UseVisualStyleBackColor = false;
        this.btnCancel.Click += new System.EventHandler(this.OnCancelClick);
        // 
        // btnEnter
        // 
        this.btnEnter.Anchor = System.Windows.Forms.AnchorStyles.None;
        this.btnEnter.Location = new System.Drawing.Point(275, 3);
        this.btnEnter.Name = "btnEnter";
        this.btnEnter.Size = new System.Drawing.Size(80, 23);
        this.btnEnter.TabIndex = 17;
        this.btnEnter.Text = "OK";
        this.btnEnter.UseVisualStyleBackColor = false;
        this.btnEnter.Click += new System.EventHandler((sender, e) =>
        {
            SetNameValue(this.txtDisplayName.Text);
            DialogResult = System.Windows.Forms.DialogResult.OK;
        });
        // 
        // pnlButtons
        // 
        this.pnlButtons.BackColor = SkinDocument.White;
        this.pnlButtons.SetBackColorName("Background");
        this.pnlButtons.SetBackgroundImagePath(string.Empty);
        this.pnlButtons.Controls.Add(this.btnEnter);
        this.pnlButtons.Controls.Add(this.btnCancel);
        this.pnlButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
        this.pnlButtons.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
        this.pnlButtons.ForeColor = SkinDocument.Ink;
        this.pnlButtons.SetForeColorName("Foreground");
        this.pnlButtons.Location = new System.Drawing.Point(30, 265);
        this.pnlButtons.Margin = new System.Windows.Forms.Padding(0);
        this.pnlButtons.Name = "pnlButtons";
        this.pnlButtons.Size = new System.Drawing.Size(358, 35);
        this.pnlButtons.TabIndex = 18;
        // 
        // formLicenseChallenge
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.BackColor = SkinDocument.White;
        this.ClientSize = new System.Drawing.Size(418, 300);
        this.ControlBox = false;
        this.Controls.Add(this.pnlButtons);
        this.Controls.Add(this.downloadSdkLink);
        this.Controls.Add(this.lblCertificate);
        this.Controls.Add(this.cmbCertificate);
        this.Controls.Add(this.BootTimeLabel);
        this.Controls.Add(this.txtValidUntil);
        this.Controls.Add(this.txtDisplayName);
        this.Controls.Add(this.lblChallenge);
        this.Controls.Add(this.txtChallenge);
        this.Controls.Add(this.chkTablet);
        this.Controls.Add(this.lblSignMethod);
        this.Controls.Add(this.cmbSignMethod);
        this.Controls.Add(this.lblExpDate);
        this.ForeColor = SkinDocument.Ink;
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "formLicenseChallenge";
        this.Padding = new System.Windows.Forms.Padding(30, 0, 30, 0);
        this.ShowIcon = false;
        this.ShowInTaskbar = false;
        this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
        this.pnlButtons.ResumeLayout(false);
        this.ResumeLayout(false);
        this.PerformLayout();
    }
    #endregion
}

/// <summary>
/// Colors are given as skin keys. Each setter stores its key, marks the label dirty and refreshes
/// it. The next paint then resolves the keys into BackColor, ForeColor and LinkColor.
/// </summary>
public sealed class ThemedLinkLabel : System.Windows.Forms.LinkLabel, IExecutable
{
    private string backColorClassName;

    private string foreColorClassName;

    private string highlightColorClassName;

    /// <summary>
    /// The label starts dirty, so the first paint applies the skin colors even when no key was set.
    /// </summary>
    private bool isDirty = true;

    public ThemedLinkLabel()
    {
        this.Cursor = Cursors.Hand;
    }

    public string GetBackColorKey()
    {
        return this.backColorClassName;
    }

    public void SetBackColorKey(string value)
    {
        if (value == null)
        {
            // A null key is stored as an empty string.
            value = string.Empty;
        }

        this.backColorClassName = value;
        this.isDirty = true;

        // Refresh repaints at once, and OnPaint then runs Execute with the new key.
        this.Refresh();
    }

    public string GetForeColorKey()
    {
        return this.foreColorClassName;
    }

    public void SetForeColorKey(string value)
    {
        if (value == null)
        {
            value = string.Empty;
        }

        this.foreColorClassName = value;
        this.isDirty = true;

        this.Refresh();
    }

    public string GetLinkColorKey()
    {
        return this.highlightColorClassName;
    }

    public void SetLinkColorKey(string value)
    {
        if (value == null)
        {
            value = string.Empty;
        }

        this.highlightColorClassName = value;
        this.isDirty = true;

        this.Refresh();
    }

    protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
    {
        this.Execute();

        base.OnPaint(e);
    }

    protected override void OnPaintBackground(System.Windows.Forms.PaintEventArgs e)
    {
        this.Execute();

        base.OnPaintBackground(e);
    }

    public void Execute()
    {
        if (!this.isDirty)
        {
            return;
        }

        // Each key is looked up through SkinDocument, with a default color passed in for each
        // property.
        this.BackColor = SkinDocument.GetColorOrDefault(this.GetBackColorKey(), SkinDocument.White);
        this.ForeColor = SkinDocument.GetColorOrDefault(this.GetForeColorKey(), SkinDocument.Ink);
        this.LinkColor = SkinDocument.GetColorOrDefault(this.GetLinkColorKey(), SkinDocument.Teal);

        // Cleared so that later paints skip the lookups until a setter marks the label dirty
        // again.
        this.isDirty = false;
    }
}
