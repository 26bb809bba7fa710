/*
 * A small modal dialog whose three buttons record an add, remove or cancel choice and then close
 * it. MultiEditor.EditValue shows it and reads Action only when ShowDialog returns OK. Each button
 * handler stores its choice before setting DialogResult, and the Shown handler resets the choice
 * to Cancel each time the dialog appears, so an answer from an earlier showing never carries over.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using quateza.Sdk.WinFormControls.Buttons;

namespace quateza.Sdk.WinFormControls.XmlEditor.MultiEditor
{
    /// <summary>
    /// Provides a dialog to allow users to add a new item or delete an existing one.
    /// </summary>
    public class MultiEditorForm : Form
    {
        /// <summary>
        /// Represents the action that can be performed to handle the XML section this editor will modify (add, modify or delete).
        /// </summary>
        public enum ActionEnum
        {
            /// <summary>
            /// Appends a new node as a copy of the one the editor will modify.
            /// </summary>
            Add,
            /// <summary>
            /// Remove the modified node if it's not the last item of its kind.
            /// </summary>
            Remove,
            /// <summary>
            /// Take no action on modifying the XML data this editor is meant to.
            /// </summary>
            Cancel
        }

        /// <summary>
        /// Read through Action after the dialog closes; closing by the title bar leaves the Cancel
        /// set by the Shown handler.
        /// </summary>
        private ActionEnum _action;
        private IContainer components = null;

        private quateza.Sdk.WinFormControls.Buttons.ShadedButton btAdd;
        private quateza.Sdk.WinFormControls.Buttons.ShadedButton btRemove;
        private quateza.Sdk.WinFormControls.Buttons.ShadedButton btCancel;

        /// <summary>
        /// Creates a new instance of the MultiEditorForm class.
        /// </summary>
        public MultiEditorForm()
        {
            InitializeComponent();

            Shown += new EventHandler(MultiEditorForm_Shown);
        }

        /// <summary>
        /// Gets the action the user selected via this editor dialog (add a new node, delete an existing one or cancel any modifictions).
        /// </summary>
        public ActionEnum Action
        {
            get
            {
                return _action;
            }
        }

        /// <summary>
        /// Runs on every display, not only the first, and clears any earlier choice.
        /// </summary>
        void MultiEditorForm_Shown(object sender, EventArgs e)
        {
            _action = ActionEnum.Cancel;
        }

        private void btAdd_Click(object sender, EventArgs e)
        {
            _action = ActionEnum.Add;
            // On a modal form, setting DialogResult already ends ShowDialog; Close is called as
            // well.
            DialogResult = System.Windows.Forms.DialogResult.OK;

            Close();
        }

        private void btRemove_Click(object sender, EventArgs e)
        {
            _action = ActionEnum.Remove;
            DialogResult = System.Windows.Forms.DialogResult.OK;

            Close();
        }

        private void btCancel_Click(object sender, EventArgs e)
        {
            _action = ActionEnum.Cancel;
            // A Cancel result makes EditValue skip any change to the XML.
            DialogResult = System.Windows.Forms.DialogResult.Cancel;

            Close();
        }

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

        #region * Windows Form Designer generated code *

        /// <summary>
        /// KeyPreview is enabled so the form's KeyPress handler sees the Escape key (character 27)
        /// even while a button has focus, and Escape then acts like the Cancel button.
        /// </summary>
        private void InitializeComponent()
        {
            btAdd = new quateza.Sdk.WinFormControls.Buttons.ShadedButton();
            btRemove = new quateza.Sdk.WinFormControls.Buttons.ShadedButton();
            btCancel = new quateza.Sdk.WinFormControls.Buttons.ShadedButton();
            this.SuspendLayout();
            btAdd.BorderColorActive = System.Drawing.Color.FromArgb(((int)(((byte)(242)))), ((int)(((byte)(184)))), ((int)(((byte)(0)))));
            btAdd.BorderColorDisabled = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            btAdd.BorderColorEnabled = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            btAdd.Color1Active = System.Drawing.Color.FromArgb(((int)(((byte)(142)))), ((int)(((byte)(88)))), ((int)(((byte)(117)))));
            btAdd.Color1Disabled = System.Drawing.Color.FromArgb(((int)(((byte)(177)))), ((int)(((byte)(130)))), ((int)(((byte)(155)))));
            btAdd.Color1Enabled = System.Drawing.Color.FromArgb(((int)(((byte)(177)))), ((int)(((byte)(130)))), ((int)(((byte)(155)))));
            btAdd.Color2Active = System.Drawing.Color.FromArgb(((int)(((byte)(177)))), ((int)(((byte)(130)))), ((int)(((byte)(155)))));
            btAdd.Color2Disabled = System.Drawing.Color.FromArgb(((int)(((byte)(177)))), ((int)(((byte)(130)))), ((int)(((byte)(155)))));
            btAdd.Color2Enabled = System.Drawing.Color.FromArgb(((int)(((byte)(142)))), ((int)(((byte)(88)))), ((int)(((byte)(117)))));
            btAdd.FillBaseRectWithParentColor = true;
            btAdd.Image = null;
            btAdd.ImageIndent = 6;
            btAdd.ImageScalingWhenNoText = ShadedButton.ImageScaleBehaviour.fitToHeight;
            btAdd.Location = new System.Drawing.Point(7, 7);
            btAdd.Name = "btAdd";
            btAdd.ShowUAC = false;
            btAdd.Size = new System.Drawing.Size(28, 23);
            btAdd.TabIndex = 10;
            btAdd.Text = "+";
            btAdd.TextColorDisabled = System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(200)))), ((int)(((byte)(200)))));
            btAdd.TextColorEnabled = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            btAdd.TextColorHighlight = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            btAdd.UseVisualStyleBackColor = true;
            btAdd.Click += new EventHandler(btAdd_Click);
            btRemove.BorderColorActive = System.Drawing.Color.FromArgb(((int)(((byte)(242)))), ((int)(((byte)(184)))), ((int)(((byte)(0)))));
            btRemove.BorderColorDisabled = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            btRemove.BorderColorEnabled = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            btRemove.Color1Active = System.Drawing.Color.FromArgb(((int)(((byte)(142)))), ((int)(((byte)(88)))), ((int)(((byte)(117)))));
            btRemove.Color1Disabled = System.Drawing.Color.FromArgb(((int)(((byte)(177)))), ((int)(((byte)(130)))), ((int)(((byte)(155)))));
            btRemove.Color1Enabled = System.Drawing.Color.FromArgb(((int)(((byte)(177)))), ((int)(((byte)(130)))), ((int)(((byte)(155)))));
            btRemove.Color2Active = System.Drawing.Color.FromArgb(((int)(((byte)(177)))), ((int)(((byte)(130)))), ((int)(((byte)(155)))));
            btRemove.Color2Disabled = System.Drawing.Color.FromArgb(((int)(((byte)(177)))), ((int)(((byte)(130)))), ((int)(((byte)(155)))));
            btRemove.Color2Enabled = System.Drawing.Color.FromArgb(((int)(((byte)(142)))), ((int)(((byte)(88)))), ((int)(((byte)(117)))));
            btRemove.FillBaseRectWithParentColor = true;
            btRemove.Image = null;
            btRemove.ImageIndent = 6;
            btRemove.ImageScalingWhenNoText = ShadedButton.ImageScaleBehaviour.fitToHeight;
            btRemove.Location = new System.Drawing.Point(40, 7);
            btRemove.Name = "btRemove";
            btRemove.ShowUAC = false;
            btRemove.Size = new System.Drawing.Size(28, 23);
            btRemove.TabIndex = 11;
            btRemove.Text = "-";
            btRemove.TextColorDisabled = System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(200)))), ((int)(((byte)(200)))));
            btRemove.TextColorEnabled = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            btRemove.TextColorHighlight = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            btRemove.UseVisualStyleBackColor = true;
            btRemove.Click += new EventHandler(btRemove_Click);
            btCancel.BorderColorActive = System.Drawing.Color.FromArgb(((int)(((byte)(242)))), ((int)(((byte)(184)))), ((int)(((byte)(0)))));
            btCancel.BorderColorDisabled = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            btCancel.BorderColorEnabled = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            btCancel.Color1Active = System.Drawing.Color.FromArgb(((int)(((byte)(142)))), ((int)(((byte)(88)))), ((int)(((byte)(117)))));
            btCancel.Color1Disabled = System.Drawing.Color.FromArgb(((int)(((byte)(177)))), ((int)(((byte)(130)))), ((int)(((byte)(155)))));
            btCancel.Color1Enabled = System.Drawing.Color.FromArgb(((int)(((byte)(177)))), ((int)(((byte)(130)))), ((int)(((byte)(155)))));
            btCancel.Color2Active = System.Drawing.Color.FromArgb(((int)(((byte)(177)))), ((int)(((byte)(130)))), ((int)(((byte)(155)))));
            btCancel.Color2Disabled = System.Drawing.Color.FromArgb(((int)(((byte)(177)))), ((int)(((byte)(130)))), ((int)(((byte)(155)))));
            btCancel.Color2Enabled = System.Drawing.Color.FromArgb(((int)(((byte)(142)))), ((int)(((byte)(88)))), ((int)(((byte)(117)))));
            btCancel.FillBaseRectWithParentColor = true;
            btCancel.Image = null;
            btCancel.ImageIndent = 6;
            btCancel.ImageScalingWhenNoText = ShadedButton.ImageScaleBehaviour.fitToHeight;
            btCancel.Location = new System.Drawing.Point(74, 7);
            btCancel.Name = "btCancel";
            btCancel.ShowUAC = false;
            btCancel.Size = new System.Drawing.Size(90, 23);
            btCancel.TabIndex = 12;
            btCancel.Text = "Cancel";
            btCancel.TextColorDisabled = System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(200)))), ((int)(((byte)(200)))));
            btCancel.TextColorEnabled = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            btCancel.TextColorHighlight = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            btCancel.UseVisualStyleBackColor = true;
            btCancel.Click += new EventHandler(btCancel_Click);
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            ClientSize = new System.Drawing.Size(172, 38);
            this.Controls.Add(btCancel);
            this.Controls.Add(btRemove);
            this.Controls.Add(btAdd);
            this.ForeColor = System.Drawing.Color.Black;
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            KeyPreview = true;
            MaximizeBox = false;
            MinimizeBox = false;
            this.Name = "MultiEditorForm";
            this.Padding = new System.Windows.Forms.Padding(4);
            ShowIcon = false;
            ShowInTaskbar = false;
            SizeGripStyle = SizeGripStyle.Hide;
            StartPosition = FormStartPosition.CenterParent;
            this.Text = "Multiple settings handler";
            KeyPress += new KeyPressEventHandler((s, e) => { if (e.KeyChar == '\x001B') { _action = ActionEnum.Cancel; DialogResult = System.Windows.Forms.DialogResult.Cancel; Close(); } });
            this.ResumeLayout(false);
        }
        #endregion
    }
}
