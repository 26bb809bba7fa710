/*
 * Borderless topmost form that collects a masked PIN. Its buttons carry DialogResult OK and
 * Cancel, and OK stays disabled until the text box holds text. After the form closes, callers read
 * the entry through GetPin.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

internal sealed class PinEntryDialog : AccentForm {
    private HoverImageLabel labelInstructions;
    private BorderedTextBox textBox;
    private HoverImageLabel labelEnter;
    private StyledFlowPanel flowPanelButtons;
    private ThemedButton.PrimaryStyle buttonOk;
    private ThemedButton.MutedStyle buttonCancel;
    private System.ComponentModel.IContainer components = null;

    public PinEntryDialog(PendingRequest container)
        : base(container) {
        InitializeComponent();
        // Subscribed after InitializeComponent, because the handler needs the text box to exist
        // before it can focus it.
        Shown += PinEntryDialog_Shown;
        InitializeForm();

        // Translated texts overwrite the placeholder texts set in InitializeComponent, so this
        // must run after it.
        buttonOk.Text = Translator.Translate(StringResolver.GetString(-378133771));
        buttonCancel.Text = Translator.Translate(StringResolver.GetString(-378131209));

        labelInstructions.Text = Translator.Translate(StringResolver.GetString(-378088951), StringResolver.GetString(-378089370));
        labelEnter.Text = Translator.Translate(StringResolver.GetString(-378088951), StringResolver.GetString(-378131266));
    }

    void PinEntryDialog_Shown(object sender, EventArgs e) {
        // Bringing the form forward before focusing makes typed input land in the masked box.
        BringToFront();
        textBox.Focus();
    }

    public string GetPin() {
        return textBox.Text;
    }

    private void textBox_TextChanged(object sender, EventArgs e) {
        // Any non-empty text enables OK and clearing disables it again.
        buttonOk.Enabled = !String.IsNullOrEmpty(textBox.Text);
    }

    protected override void Dispose(bool disposing) {
        if (disposing && components != null) {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent() {
        this.labelInstructions = new HoverImageLabel();
        this.textBox = new BorderedTextBox();
        this.labelEnter = new HoverImageLabel();
        this.flowPanelButtons = new StyledFlowPanel();
        this.buttonOk = new ThemedButton.PrimaryStyle();
        this.buttonCancel = new ThemedButton.MutedStyle();
        this.flowPanelButtons.SuspendLayout();
        this.SuspendLayout();
        // 
        // labelInstructions
        // 
        this.labelInstructions.AutoSize = true;
        this.labelInstructions.BackColor = SkinDocument.White;
        this.labelInstructions.SetBackColorName(StringResolver.GetString(-378126756));
        this.labelInstructions.ForeColor = SkinDocument.Ink;
        this.labelInstructions.SetForeColorName(StringResolver.GetString(-378126767));
        this.labelInstructions.Location = new Point(31, 53);
        this.labelInstructions.Margin = new Padding(0, 0, 3, 0);
        this.labelInstructions.Name = StringResolver.GetString(-378089370);
        this.labelInstructions.Size = new Size(246, 13);
        this.labelInstructions.TabIndex = 0;
        this.labelInstructions.Text = StringResolver.GetString(-378089353);
        // 
        // textBox
        // 
        this.textBox.BackColor = SkinDocument.White;
        this.textBox.SetBackColorKey(StringResolver.GetString(-378126756));
        this.textBox.ForeColor = SkinDocument.Ink;
        this.textBox.SetForeColorKey(StringResolver.GetString(-378126767));
        this.textBox.Location = new Point(34, 80);
        this.textBox.Name = StringResolver.GetString(-378088893);
        this.textBox.Size = new Size(354, 20);
        this.textBox.TabIndex = 5;
        this.textBox.UseSystemPasswordChar = true;
        this.textBox.TextChanged += new EventHandler(this.textBox_TextChanged);
        // 
        // labelEnter
        // 
        this.labelEnter.BackColor = SkinDocument.White;
        this.labelEnter.SetBackColorName(StringResolver.GetString(-378126756));
        this.labelEnter.Dock = DockStyle.Top;
        this.labelEnter.Font = new Font(StringResolver.GetString(-378131058), 13F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
        this.labelEnter.ForeColor = SkinDocument.SlateDark;
        this.labelEnter.SetForeColorName(StringResolver.GetString(-378131055));
        this.labelEnter.Location = new Point(30, 0);
        this.labelEnter.Margin = new Padding(0);
        this.labelEnter.Name = StringResolver.GetString(-378131037);
        this.labelEnter.Size = new Size(358, 40);
        this.labelEnter.TabIndex = 36;
        this.labelEnter.Text = StringResolver.GetString(-378088840);
        this.labelEnter.TextAlign = ContentAlignment.MiddleLeft;
        // 
        // flowPanelButtons
        // 
        this.flowPanelButtons.BackColor = SkinDocument.White;
        this.flowPanelButtons.SetBackColorName(StringResolver.GetString(-378126756));
        this.flowPanelButtons.SetBackgroundImagePath(string.Empty);
        this.flowPanelButtons.Controls.Add(this.buttonOk);
        this.flowPanelButtons.Controls.Add(this.buttonCancel);
        this.flowPanelButtons.Dock = DockStyle.Bottom;
        this.flowPanelButtons.FlowDirection = FlowDirection.RightToLeft;
        this.flowPanelButtons.ForeColor = SkinDocument.Ink;
        this.flowPanelButtons.SetForeColorName(StringResolver.GetString(-378126767));
        this.flowPanelButtons.Location = new Point(30, 146);
        this.flowPanelButtons.Margin = new Padding(0);
        this.flowPanelButtons.Name = StringResolver.GetString(-378130983);
        this.flowPanelButtons.Size = new Size(358, 35);
        this.flowPanelButtons.TabIndex = 37;
        // 
        // buttonOk
        // 
        this.buttonOk.Anchor = AnchorStyles.None;
        this.buttonOk.DialogResult = DialogResult.OK;
        this.buttonOk.Enabled = false;
        this.buttonOk.Location = new Point(275, 3);
        this.buttonOk.Name = StringResolver.GetString(-378130718);
        this.buttonOk.Size = new Size(80, 23);
        this.buttonOk.TabIndex = 17;
        this.buttonOk.Text = StringResolver.GetString(-378130949);
        this.buttonOk.UseVisualStyleBackColor = false;
        // 
        // buttonCancel
        // 
        this.buttonCancel.Anchor = AnchorStyles.None;
        this.buttonCancel.DialogResult = DialogResult.Cancel;
        this.buttonCancel.Location = new Point(189, 3);
        this.buttonCancel.Name = StringResolver.GetString(-378130698);
        this.buttonCancel.Size = new Size(80, 23);
        this.buttonCancel.TabIndex = 16;
        this.buttonCancel.Text = StringResolver.GetString(-378130897);
        this.buttonCancel.UseVisualStyleBackColor = false;
        // 
        // PinEntryDialog
        // 
        this.AutoScaleDimensions = new SizeF(6F, 13F);
        this.AutoScaleMode = AutoScaleMode.Font;
        this.AutoSize = true;
        this.BackColor = SkinDocument.White;
        this.ClientSize = new Size(418, 181);
        this.ControlBox = false;
        this.Controls.Add(this.flowPanelButtons);
        this.Controls.Add(this.labelEnter);
        this.Controls.Add(this.textBox);
        this.Controls.Add(this.labelInstructions);
        this.ForeColor = SkinDocument.Ink;
        this.FormBorderStyle = FormBorderStyle.None;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = StringResolver.GetString(-378088951);
        this.Padding = new Padding(30, 0, 30, 0);
        this.ShowIcon = false;
        this.ShowInTaskbar = false;
        this.TopMost = true;
        this.flowPanelButtons.ResumeLayout(false);
        this.ResumeLayout(false);
        this.PerformLayout();
    }
}
