using System;
using System.Windows.Forms;

internal partial class SignOptionsDialog
{
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SignOptionsDialog));
        linkLabel1 = new ThemedLinkLabel();
        panel2 = new StyledFlowPanel();
        btnOK = new ThemedButton.PrimaryStyle();
        cancelBtn = new ThemedButton.MutedStyle();
        label1 = new HoverImageLabel();
        cbExtraOption = new FlatCheckBox();
        rbAnywhere = new FlatRadioButton();
        rbMobile = new FlatRadioButton();
        rbTablet = new FlatRadioButton();
        flowLayoutPanel1 = new ColumnLayout();
        label2 = new HoverImageLabel();
        pictureBox2 = new StateImageButton();
        panel2.SuspendLayout();
        flowLayoutPanel1.SuspendLayout();
        this.SuspendLayout();
        // 
        // linkLabel1
        // 
        linkLabel1.Anchor = AnchorStyles.Left;
        linkLabel1.AutoSize = true;
        linkLabel1.BackColor = SkinDocument.White;
        linkLabel1.SetBackColorKey(StringResolver.GetString(-378126756));
        linkLabel1.ForeColor = SkinDocument.Ink;
        linkLabel1.SetForeColorKey(StringResolver.GetString(-378126767));
        linkLabel1.LinkColor = SkinDocument.TealDark;
        linkLabel1.SetLinkColorKey(StringResolver.GetString(-378133864));
        linkLabel1.Location = new System.Drawing.Point(133, 9);
        linkLabel1.Margin = new Padding(0);
        linkLabel1.Name = StringResolver.GetString(-378085709);
        linkLabel1.Size = new System.Drawing.Size(60, 13);
        linkLabel1.TabIndex = 37;
        linkLabel1.TabStop = true;
        linkLabel1.Text = StringResolver.GetString(-378087075);
        linkLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
        linkLabel1.LinkClicked += new LinkLabelLinkClickedEventHandler(linkLabel1_LinkClicked);
        // 
        // panel2
        // 
        panel2.BackColor = SkinDocument.White;
        panel2.SetBackColorName(StringResolver.GetString(-378126756));
        panel2.SetBackgroundImagePath(string.Empty);
        panel2.Controls.Add(btnOK);
        panel2.Controls.Add(cancelBtn);
        panel2.Dock = DockStyle.Bottom;
        panel2.FlowDirection = FlowDirection.RightToLeft;
        panel2.ForeColor = SkinDocument.Ink;
        panel2.SetForeColorName(StringResolver.GetString(-378126767));
        panel2.Location = new System.Drawing.Point(30, 169);
        panel2.Margin = new Padding(0);
        panel2.Name = StringResolver.GetString(-378130983);
        panel2.Size = new System.Drawing.Size(284, 35);
        panel2.TabIndex = 36;
        // 
        // btnOK
        // 
        btnOK.Anchor = AnchorStyles.None;
        btnOK.DialogResult = DialogResult.OK;
        btnOK.Location = new System.Drawing.Point(201, 3);
        btnOK.Name = StringResolver.GetString(-378130718);
        btnOK.Size = new System.Drawing.Size(80, 23);
        btnOK.TabIndex = 17;
        btnOK.Text = StringResolver.GetString(-378130949);
        btnOK.UseVisualStyleBackColor = false;
        // 
        // cancelBtn
        // 
        cancelBtn.Anchor = AnchorStyles.None;
        cancelBtn.DialogResult = DialogResult.Cancel;
        cancelBtn.Location = new System.Drawing.Point(115, 3);
        cancelBtn.Name = StringResolver.GetString(-378130698);
        cancelBtn.Size = new System.Drawing.Size(80, 23);
        cancelBtn.TabIndex = 16;
        cancelBtn.Text = StringResolver.GetString(-378130897);
        cancelBtn.UseVisualStyleBackColor = false;
        // 
        // label1
        // 
        label1.BackColor = SkinDocument.White;
        label1.SetBackColorName(StringResolver.GetString(-378126756));
        label1.Dock = DockStyle.Top;
        label1.Font = new System.Drawing.Font(StringResolver.GetString(-378131058), 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        label1.ForeColor = SkinDocument.SlateDark;
        label1.SetForeColorName(StringResolver.GetString(-378131055));
        label1.Location = new System.Drawing.Point(30, 0);
        label1.Margin = new Padding(0);
        label1.Name = StringResolver.GetString(-378131037);
        label1.Size = new System.Drawing.Size(284, 40);
        label1.TabIndex = 35;
        label1.Text = StringResolver.GetString(-378087059);
        label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        // 
        // cbExtraOption
        // 
        cbExtraOption.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
        cbExtraOption.AutoSize = true;
        cbExtraOption.BackColor = SkinDocument.White;
        cbExtraOption.SetBackColorKey(StringResolver.GetString(-378126756));
        cbExtraOption.ForeColor = SkinDocument.Ink;
        cbExtraOption.SetForeColorKey(StringResolver.GetString(-378126767));
        cbExtraOption.Location = new System.Drawing.Point(34, 149);
        cbExtraOption.Name = StringResolver.GetString(-378087042);
        cbExtraOption.Size = new System.Drawing.Size(72, 17);
        cbExtraOption.TabIndex = 9;
        cbExtraOption.Text = StringResolver.GetString(-378085831);
        cbExtraOption.UseVisualStyleBackColor = false;
        cbExtraOption.Visible = false;
        // 
        // rbAnywhere
        // 
        rbAnywhere.AutoSize = true;
        rbAnywhere.BackColor = SkinDocument.White;
        rbAnywhere.SetBackColorName(StringResolver.GetString(-378126756));
        rbAnywhere.ForeColor = SkinDocument.Ink;
        rbAnywhere.SetForeColorName(StringResolver.GetString(-378126767));
        rbAnywhere.Location = new System.Drawing.Point(34, 89);
        rbAnywhere.Name = StringResolver.GetString(-378085847);
        rbAnywhere.Size = new System.Drawing.Size(62, 17);
        rbAnywhere.TabIndex = 8;
        rbAnywhere.Text = StringResolver.GetString(-378087160);
        rbAnywhere.UseVisualStyleBackColor = false;
        rbAnywhere.CheckedChanged += new EventHandler(rbAnywhere_CheckedChanged);
        // 
        // rbMobile
        // 
        rbMobile.AutoSize = true;
        rbMobile.BackColor = SkinDocument.White;
        rbMobile.SetBackColorName(StringResolver.GetString(-378126756));
        rbMobile.ForeColor = SkinDocument.Ink;
        rbMobile.SetForeColorName(StringResolver.GetString(-378126767));
        rbMobile.Location = new System.Drawing.Point(34, 66);
        rbMobile.Name = StringResolver.GetString(-378085857);
        rbMobile.Size = new System.Drawing.Size(77, 17);
        rbMobile.TabIndex = 6;
        rbMobile.Text = StringResolver.GetString(-378087138);
        rbMobile.UseVisualStyleBackColor = false;
        // 
        // rbTablet
        // 
        rbTablet.AutoSize = true;
        rbTablet.BackColor = SkinDocument.White;
        rbTablet.SetBackColorName(StringResolver.GetString(-378126756));
        rbTablet.Checked = true;
        rbTablet.ForeColor = SkinDocument.Ink;
        rbTablet.SetForeColorName(StringResolver.GetString(-378126767));
        rbTablet.Location = new System.Drawing.Point(34, 43);
        rbTablet.Name = StringResolver.GetString(-378085880);
        rbTablet.Size = new System.Drawing.Size(45, 17);
        rbTablet.TabIndex = 5;
        rbTablet.TabStop = true;
        rbTablet.Text = StringResolver.GetString(-378087122);
        rbTablet.UseVisualStyleBackColor = false;
        rbTablet.CheckedChanged += new EventHandler(rbTablet_CheckedChanged);
        // 
        // flowLayoutPanel1
        // 
        flowLayoutPanel1.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
        flowLayoutPanel1.BackColor = SkinDocument.White;
        flowLayoutPanel1.SetBackColorName(StringResolver.GetString(-378126756));
        flowLayoutPanel1.ColumnCount = 4;
        flowLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
        flowLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
        flowLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 35F));
        flowLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
        flowLayoutPanel1.Controls.Add(linkLabel1, 1, 0);
        flowLayoutPanel1.Controls.Add(label2, 0, 0);
        flowLayoutPanel1.Controls.Add(pictureBox2, 2, 0);
        flowLayoutPanel1.ForeColor = SkinDocument.Ink;
        flowLayoutPanel1.SetForeColorName(StringResolver.GetString(-378126767));
        flowLayoutPanel1.Location = new System.Drawing.Point(34, 109);
        flowLayoutPanel1.Margin = new Padding(0);
        flowLayoutPanel1.Name = StringResolver.GetString(-378087134);
        flowLayoutPanel1.RowCount = 1;
        flowLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
        flowLayoutPanel1.Size = new System.Drawing.Size(281, 32);
        flowLayoutPanel1.TabIndex = 38;
        flowLayoutPanel1.Visible = false;
        // 
        // label2
        // 
        label2.Anchor = AnchorStyles.Left;
        label2.AutoSize = true;
        label2.BackColor = SkinDocument.White;
        label2.SetBackColorName(StringResolver.GetString(-378126756));
        label2.ForeColor = SkinDocument.Ink;
        label2.SetForeColorName(StringResolver.GetString(-378126767));
        label2.Location = new System.Drawing.Point(16, 9);
        label2.Margin = new Padding(16, 0, 10, 0);
        label2.Name = StringResolver.GetString(-378087117);
        label2.Size = new System.Drawing.Size(107, 13);
        label2.TabIndex = 38;
        label2.Text = StringResolver.GetString(-378086949);
        // 
        // pictureBox2
        // 
        pictureBox2.BackColor = SkinDocument.White;
        pictureBox2.SetNormalCaption(StringResolver.GetString(-378126756));
        pictureBox2.SetNormalImage((System.Drawing.Image)resources.GetObject(StringResolver.GetString(-378086942)));
        pictureBox2.SetDisabledCaption(StringResolver.GetString(-378087039));
        pictureBox2.SetPressedImage((System.Drawing.Image)resources.GetObject(StringResolver.GetString(-378086993)));
        pictureBox2.SetFocusCaption(StringResolver.GetString(-378087347));
        pictureBox2.BackgroundImageLayout = ImageLayout.Zoom;
        pictureBox2.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
        pictureBox2.Location = new System.Drawing.Point(198, 4);
        pictureBox2.Margin = new Padding(5, 0, 5, 0);
        pictureBox2.Name = StringResolver.GetString(-378087343);
        pictureBox2.Size = new System.Drawing.Size(24, 24);
        pictureBox2.Click += new EventHandler(pictureBox2_Click);
        pictureBox2.TabIndex = 39;
        // 
        // SignOptionsDialog
        // 
        AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        AutoScaleMode = AutoScaleMode.Font;
        AutoSize = true;
        BackColor = SkinDocument.White;
        ClientSize = new System.Drawing.Size(344, 204);
        ControlBox = false;
        Controls.Add(flowLayoutPanel1);
        Controls.Add(panel2);
        Controls.Add(label1);
        Controls.Add(cbExtraOption);
        Controls.Add(rbAnywhere);
        Controls.Add(rbMobile);
        Controls.Add(rbTablet);
        ForeColor = SkinDocument.Ink;
        FormBorderStyle = FormBorderStyle.None;
        MaximizeBox = false;
        MinimizeBox = false;
        Name = StringResolver.GetString(-378085762);
        Padding = new Padding(30, 0, 30, 0);
        ShowIcon = false;
        ShowInTaskbar = false;
        Text = StringResolver.GetString(-378087328);
        panel2.ResumeLayout(false);
        flowLayoutPanel1.ResumeLayout(false);
        flowLayoutPanel1.PerformLayout();
        ResumeLayout(false);
        PerformLayout();
    }

    #endregion

    private ThemedLinkLabel linkLabel1;
    private StyledFlowPanel panel2;
    private ThemedButton.PrimaryStyle btnOK;
    private ThemedButton.MutedStyle cancelBtn;
    private HoverImageLabel label1;
    private FlatCheckBox cbExtraOption;
    private FlatRadioButton rbAnywhere;
    private FlatRadioButton rbMobile;
    private FlatRadioButton rbTablet;
    private ColumnLayout flowLayoutPanel1;
    private HoverImageLabel label2;
    private StateImageButton pictureBox2;
}
