using System;
using System.Drawing;
using System.Windows.Forms;

partial class ImagePicker
{
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    #region Component Designer generated

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
        // The designer container is disposed here; images loaded into the list are not disposed by
        // this method.
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Initializes components
    /// </summary>
    private void InitializeComponent()
    {
        this._content = new System.Windows.Forms.TableLayoutPanel();
        this._picturePanel = new System.Windows.Forms.Panel();
        this._fileSelector = new ImageListBox();
        this._btnUploadDefaultFile = new ThemedButton.MutedStyle();

        this._content.SuspendLayout();
        this._picturePanel.SuspendLayout();

        this.SuspendLayout();

        this._content.BackColor = SkinDocument.White;
        this._content.ColumnCount = 1;
        this._content.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
        this._content.Controls.Add(this._picturePanel, 0, 0);
        this._content.Controls.Add(this._btnUploadDefaultFile, 0, 1);
        this._content.Dock = DockStyle.Fill;
        this._content.Location = new Point(0, 0);
        this._content.Margin = new System.Windows.Forms.Padding(0);
        this._content.Name = "_content";
        this._content.RowCount = 2;
        this._content.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
        this._content.RowStyles.Add(new RowStyle(SizeType.Absolute, 35F));
        this._content.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
        this._content.Size = new Size(388, 259);
        this._content.TabIndex = 0;

        // 
        // _picturePanel
        // 
        this._picturePanel.Controls.Add(this._fileSelector);
        this._picturePanel.Dock = DockStyle.Fill;
        this._picturePanel.Location = new Point(0, 0);
        this._picturePanel.Margin = new System.Windows.Forms.Padding(0);
        this._picturePanel.Name = "_picturePanel";
        this._picturePanel.Size = new Size(388, 224);
        this._picturePanel.TabIndex = 1;
        // 
        // _fileSelector
        // 
        this._fileSelector.BackColor = SkinDocument.White;
        this._fileSelector.SetBackColorName(StringResolver.GetString(-378126756));
        this._fileSelector.Dock = DockStyle.Fill;
        this._fileSelector.DrawMode = DrawMode.OwnerDrawFixed;
        this._fileSelector.ForeColor = SkinDocument.Ink;
        this._fileSelector.SetForeColorName(StringResolver.GetString(-378126767));
        this._fileSelector.ItemHeight = 50;
        this._fileSelector.Location = new Point(0, 0);
        this._fileSelector.Margin = new System.Windows.Forms.Padding(0);
        this._fileSelector.Name = "_signatureSelector";
        this._fileSelector.SetHighlightColor(SkinDocument.LightGray);
        this._fileSelector.SetPlaceholderText(StringResolver.GetString(-378134506));
        this._fileSelector.Size = new Size(388, 224);
        this._fileSelector.TabIndex = 0;
        this._fileSelector.SelectedIndexChanged +=
            new EventHandler(this.HandleSelectedIndexChanged);
        // 
        // _btnUploadDefaultFile
        // 

        this._btnUploadDefaultFile.Anchor = AnchorStyles.Left;
        this._btnUploadDefaultFile.AutoSize = true;
        this._btnUploadDefaultFile.Location = new Point(3, 230);
        this._btnUploadDefaultFile.Name = "_btnUploadDefaultFile";
        this._btnUploadDefaultFile.Size = new Size(115, 23);
        this._btnUploadDefaultFile.TabIndex = 18;
        this._btnUploadDefaultFile.Text = "Upload default file";
        this._btnUploadDefaultFile.UseVisualStyleBackColor = false;
        this._btnUploadDefaultFile.Click += HandleUploadDefaultFile;
        // 
        // ImagePicker
        // 
        this.AutoScaleDimensions = new SizeF(6F, 13F);
        this.AutoScaleMode = AutoScaleMode.Font;
        this.Controls.Add(this._content);
        this.Name = StringResolver.GetString(-378132737);
        this.Size = new Size(388, 259);

        this._content.ResumeLayout(false);
        this._content.PerformLayout();
        this._picturePanel.ResumeLayout(false);
        this.ResumeLayout(false);
    }

    #endregion
}
