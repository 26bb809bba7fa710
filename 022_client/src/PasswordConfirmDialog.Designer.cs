#region usings

using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

#endregion

sealed partial class PasswordConfirmDialog
{
    IContainer components = null;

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
        labelInputInstructions = new HoverImageLabel();
        textBoxInput = new BorderedTextBox();
        textBoxInput2 = new BorderedTextBox();
        labelTitle = new HoverImageLabel();
        table = new StyledFlowPanel();
        buttonOkay = new ThemedButton.PrimaryStyle();
        buttonCancel = new ThemedButton.MutedStyle();
        table.SuspendLayout();
        SuspendLayout();
        //
        // labelInputInstructions
        //
        labelInputInstructions.BackColor = SkinDocument.White;
        labelInputInstructions.SetBackColorName(StringResolver.GetString(-378126756));
        labelInputInstructions.ForeColor = SkinDocument.Ink;
        labelInputInstructions.SetForeColorName(StringResolver.GetString(-378126767));
        labelInputInstructions.Location = new Point(31, 44);
        labelInputInstructions.Margin = new Padding(0);
        labelInputInstructions.Name = StringResolver.GetString(-378089370);
        labelInputInstructions.Size = new Size(353, 30);
        labelInputInstructions.TabIndex = 0;
        labelInputInstructions.Text = StringResolver.GetString(-378088537);
        //
        // textBoxInput
        //
        textBoxInput.BackColor = SkinDocument.White;
        textBoxInput.SetBackColorKey(StringResolver.GetString(-378126756));
        textBoxInput.ForeColor = SkinDocument.Ink;
        textBoxInput.SetForeColorKey(StringResolver.GetString(-378126767));
        textBoxInput.Location = new Point(34, 77);
        textBoxInput.Name = StringResolver.GetString(-378088893);
        textBoxInput.Size = new Size(354, 20);
        textBoxInput.TabIndex = 5;
        textBoxInput.UseSystemPasswordChar = true;
        textBoxInput.TextChanged += new System.EventHandler(ValidateInput);
        //
        // textBoxInput2
        //
        textBoxInput2.BackColor = SkinDocument.White;
        textBoxInput2.SetBackColorKey(StringResolver.GetString(-378126756));
        textBoxInput2.ForeColor = SkinDocument.Ink;
        textBoxInput2.SetForeColorKey(StringResolver.GetString(-378126767));
        textBoxInput2.Location = new Point(34, 103);
        textBoxInput2.Name = StringResolver.GetString(-378088851);
        textBoxInput2.Size = new Size(354, 20);
        textBoxInput2.TabIndex = 6;
        textBoxInput2.UseSystemPasswordChar = true;
        textBoxInput2.TextChanged += new System.EventHandler(ValidateInput);
        //
        // labelTitle
        //
        labelTitle.BackColor = SkinDocument.White;
        labelTitle.SetBackColorName(StringResolver.GetString(-378126756));
        labelTitle.Dock = DockStyle.Top;
        labelTitle.Font = new Font(StringResolver.GetString(-378131058), 13F, FontStyle.Regular, GraphicsUnit.Point, 0);
        labelTitle.ForeColor = SkinDocument.SlateDark;
        labelTitle.SetForeColorName(StringResolver.GetString(-378131055));
        labelTitle.Location = new Point(30, 0);
        labelTitle.Margin = new Padding(0);
        labelTitle.Name = StringResolver.GetString(-378131037);
        labelTitle.Size = new Size(358, 40);
        labelTitle.TabIndex = 35;
        labelTitle.Text = StringResolver.GetString(-378088840);
        labelTitle.TextAlign = ContentAlignment.MiddleLeft;
        //
        // table
        //
        table.BackColor = SkinDocument.White;
        table.SetBackColorName(StringResolver.GetString(-378126756));
        table.SetBackgroundImagePath(string.Empty);
        table.Controls.Add(buttonOkay);
        table.Controls.Add(buttonCancel);
        table.Dock = DockStyle.Bottom;
        table.FlowDirection = FlowDirection.RightToLeft;
        table.ForeColor = SkinDocument.Ink;
        table.SetForeColorName(StringResolver.GetString(-378126767));
        table.Location = new Point(30, 146);
        table.Margin = new Padding(0);
        table.Name = StringResolver.GetString(-378130983);
        table.Size = new Size(358, 35);
        table.TabIndex = 36;
        //
        // buttonOkay
        //
        buttonOkay.Anchor = AnchorStyles.None;
        buttonOkay.DialogResult = DialogResult.OK;
        buttonOkay.Location = new Point(275, 3);
        buttonOkay.Name = "Start";
        buttonOkay.Size = new Size(80, 23);
        buttonOkay.TabIndex = 17;
        buttonOkay.Text = "OK";
        buttonOkay.UseVisualStyleBackColor = false;
        //
        // buttonCancel
        //
        buttonCancel.Anchor = AnchorStyles.None;
        buttonCancel.DialogResult = DialogResult.Cancel;
        buttonCancel.Location = new Point(189, 3);
        buttonCancel.Name = "Cancel";
        buttonCancel.Size = new Size(80, 23);
        buttonCancel.TabIndex = 16;
        buttonCancel.Text = "Cancel";
        buttonCancel.UseVisualStyleBackColor = false;
        //
        // Form AddUser
        //
        AutoScaleDimensions = new SizeF(6F, 13F);
        AutoScaleMode = AutoScaleMode.Font;
        AutoSize = true;
        BackColor = SkinDocument.White;
        ClientSize = new Size(418, 181);
        ControlBox = false;
        Controls.Add(table);
        Controls.Add(labelTitle);
        Controls.Add(textBoxInput2);
        Controls.Add(textBoxInput);
        Controls.Add(labelInputInstructions);
        ForeColor = SkinDocument.Ink;
        FormBorderStyle = FormBorderStyle.None;
        MaximizeBox = false;
        MinimizeBox = false;
        Name = "AddUser";
        Padding = new Padding(30, 0, 30, 0);
        ShowIcon = false;
        ShowInTaskbar = false;
        table.ResumeLayout(false);
        ResumeLayout(false);
        PerformLayout();
    }
}
