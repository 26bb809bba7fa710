/*
 * A borderless, topmost dialog shows fixed translated header and detail texts above a bold message
 * supplied by the caller. Its OK and Cancel buttons carry DialogResult values, so clicking one
 * closes a dialog shown with ShowDialog and returns that result.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

internal sealed class ConfirmationDialog : AccentForm
{
    private HoverImageLabel labelDetails;
    private HoverImageLabel labelInstructions;
    private HoverImageLabel labelMain;
    private StyledFlowPanel footerPanelEnh1;
    private ThemedButton.PrimaryStyle buttonOkEnh1;
    private ThemedButton.MutedStyle buttonCancelEnh1;
    private IContainer components = null;

    public ConfirmationDialog(string captionMain )
    {
        this.InitializeComponent();

        Shown += delegate(object sender, EventArgs e) { BringToFront(); };
        // The caller's text goes into labelInstructions, which the designer sizes to 375×36
        // instead of auto-sizing it.
        this.labelInstructions.Text = captionMain;

        InitializeForm();

        // The designer code writes placeholder captions into these controls, so the translations
        // must be assigned after InitializeComponent or the placeholders would show.
        this.buttonOkEnh1.Text = Translator.Translate("Generic.Caption.Ok");
        this.buttonCancelEnh1.Text = Translator.Translate("Generic.Caption.Cancel");

        this.labelDetails.Text = Translator.Translate("BusyDialog", "labelDetails");
        this.labelMain.Text = Translator.Translate("BusyDialog", "labelMainText");
    }
    public static readonly object ShownEventKey = new object();

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConfirmationDialog));
        this.labelDetails = new HoverImageLabel();
        this.labelInstructions = new HoverImageLabel();
        this.labelMain = new HoverImageLabel();
        this.footerPanelEnh1 = new StyledFlowPanel();
        this.buttonOkEnh1 = new ThemedButton.PrimaryStyle();
        this.buttonCancelEnh1 = new ThemedButton.MutedStyle();
        this.footerPanelEnh1.SuspendLayout();
        this.SuspendLayout();
        // 
        // labelDetails
        // 
        this.labelDetails.AutoSize = true;
        this.labelDetails.BackColor = SkinDocument.White;
        this.labelDetails.SetBackColorName("WindowBackground");
        this.labelDetails.ForeColor = SkinDocument.Ink;
        this.labelDetails.SetForeColorName("NormalText");
        this.labelDetails.Location = new System.Drawing.Point(31, 40);
        this.labelDetails.Margin = new System.Windows.Forms.Padding(0);
        this.labelDetails.Name = "labelDetails";
        this.labelDetails.Size = new System.Drawing.Size(246, 13);
        this.labelDetails.TabIndex = 0;
        this.labelDetails.Text = "Details";
        // 
        // labelInstructions
        // 
        this.labelInstructions.BackColor = SkinDocument.White;
        this.labelInstructions.SetBackColorName("WindowBackground");
        this.labelInstructions.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.labelInstructions.ForeColor = SkinDocument.Ink;
        this.labelInstructions.SetForeColorName("NormalText");
        this.labelInstructions.Location = new System.Drawing.Point(31, 71);
        this.labelInstructions.Margin = new System.Windows.Forms.Padding(0);
        this.labelInstructions.Name = "labelInstructions";
        this.labelInstructions.Size = new System.Drawing.Size(375, 36);
        this.labelInstructions.TabIndex = 5;
        this.labelInstructions.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        // 
        // labelMain
        // 
        this.labelMain.BackColor = SkinDocument.White;
        this.labelMain.SetBackColorName("WindowBackground");
        this.labelMain.Dock = System.Windows.Forms.DockStyle.Top;
        this.labelMain.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.labelMain.ForeColor = SkinDocument.SlateDark;
        this.labelMain.SetForeColorName("LargeText");
        this.labelMain.Location = new System.Drawing.Point(30, 0);
        this.labelMain.Margin = new System.Windows.Forms.Padding(0);
        this.labelMain.Name = "labelMain";
        this.labelMain.Size = new System.Drawing.Size(358, 40);
        this.labelMain.TabIndex = 34;
        this.labelMain.Text = "Sign.Sdk.NotLicensed";
        this.labelMain.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        // 
        // footerPanelEnh1
        // 
        this.footerPanelEnh1.BackColor = SkinDocument.White;
        this.footerPanelEnh1.SetBackColorName("WindowBackground");
        this.footerPanelEnh1.SetBackgroundImagePath(string.Empty);
        this.footerPanelEnh1.Controls.Add(this.buttonOkEnh1);
        this.footerPanelEnh1.Controls.Add(this.buttonCancelEnh1);
        this.footerPanelEnh1.Dock = System.Windows.Forms.DockStyle.Bottom;
        this.footerPanelEnh1.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
        this.footerPanelEnh1.ForeColor = SkinDocument.Ink;
        this.footerPanelEnh1.SetForeColorName("NormalText");
        this.footerPanelEnh1.Location = new System.Drawing.Point(30, 146);
        this.footerPanelEnh1.Margin = new System.Windows.Forms.Padding(0);
        this.footerPanelEnh1.Name = "footerPanelEnh1";
        this.footerPanelEnh1.Size = new System.Drawing.Size(358, 35);
        this.footerPanelEnh1.TabIndex = 35;
        // 
        // buttonOkEnh1
        // 
        this.buttonOkEnh1.Anchor = System.Windows.Forms.AnchorStyles.None;
        this.buttonOkEnh1.DialogResult = System.Windows.Forms.DialogResult.OK;
        this.buttonOkEnh1.Location = new System.Drawing.Point(275, 3);
        this.buttonOkEnh1.Name = "buttonOkEnh1";
        this.buttonOkEnh1.Size = new System.Drawing.Size(80, 23);
        this.buttonOkEnh1.TabIndex = 17;
        this.buttonOkEnh1.Text = "++str(Generic.Caption.Ok)";
        this.buttonOkEnh1.UseVisualStyleBackColor = false;
        // 
        // buttonCancelEnh1
        // 
        this.buttonCancelEnh1.Anchor = System.Windows.Forms.AnchorStyles.None;
        this.buttonCancelEnh1.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.buttonCancelEnh1.Location = new System.Drawing.Point(189, 3);
        this.buttonCancelEnh1.Name = "buttonCancelEnh1";
        this.buttonCancelEnh1.Size = new System.Drawing.Size(80, 23);
        this.buttonCancelEnh1.TabIndex = 16;
        this.buttonCancelEnh1.Text = "++str(Generic.Caption.Cancel)";
        this.buttonCancelEnh1.UseVisualStyleBackColor = false;
        // 
        // ConfirmationDialog
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.AutoSize = true;
        this.BackColor = SkinDocument.White;
        this.ClientSize = new System.Drawing.Size(418, 181);
        this.ControlBox = false;
        this.Controls.Add(this.footerPanelEnh1);
        this.Controls.Add(this.labelMain);
        this.Controls.Add(this.labelInstructions);
        this.Controls.Add(this.labelDetails);
        this.ForeColor = SkinDocument.Ink;
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
        this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "BusyDialog";
        this.Padding = new System.Windows.Forms.Padding(30, 0, 30, 0);
        this.TopMost = true;
        this.footerPanelEnh1.ResumeLayout(false);
        this.ResumeLayout(false);
        this.PerformLayout();

    }
}
