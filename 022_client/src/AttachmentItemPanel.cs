/*
 * Builds one fixed-size row for a PDF attachment and fills a FlowLayoutPanel with such rows. Each
 * row shows a square icon on the left, made from the shell icon for the attachment's file name,
 * with a label holding the name to its right. All rows share one static context menu. A
 * right-click on a row binds the menu to that row, shows it at the click point and highlights the
 * row until the menu closes. A double-click opens the attachment through the same menu.
 */
using quateza.Sdk.Pdf;
using PdfAttachment = quateza.Sdk.Pdf.PdfAttachment;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

internal sealed class AttachmentItemPanel : Panel
{
    #region Field and Accessor
    /// <summary>
    /// One menu instance serves every row, so each handler calls SetAttachment(this) before using
    /// it; the menu then acts on whichever row was clicked most recently.
    /// </summary>
    private static readonly AttachmentMenu share = new AttachmentMenu();

    public readonly PdfAttachment.PdfAttachmentInformation Attachment;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private Image _icon_image;
    /// <summary>
    /// Returns the same Bitmap that the row's PictureBox displays, built once in the constructor.
    /// </summary>
    public Image GetThumbnail() { return _icon_image; }
    private void SetThumbnail(Image value) { _icon_image = value; }

    private readonly Color _back_color_default, _back_color_hover;
    #endregion
    #region Constructor
    public AttachmentItemPanel(PdfAttachment.PdfAttachmentInformation anInformation)
    {
        this._back_color_default = SkinDocument.GetColorOrDefault("#EDF1F8", SkinDocument.White);
        this._back_color_hover = SkinDocument.GetColorOrDefault("#E0E5EC", SkinDocument.LightGray);

        this.ForeColor = SkinDocument.GetColorOrDefault("#555555", SkinDocument.Ink);
        this.BackColor = this._back_color_default;

        Bitmap attachementBmp;
        // The Icon is disposed when the using block ends; ToBitmap produces a separate Bitmap, so
        // the bitmap stays usable afterwards.
        using (Icon fileIcon = ShellIconHelper.GetFileIcon(anInformation.Name, false))
        {
            attachementBmp = fileIcon.ToBitmap();
        }

        SetThumbnail(attachementBmp);

        Attachment = anInformation;

        Dock = System.Windows.Forms.DockStyle.None;
        Anchor = AnchorStyles.Top | AnchorStyles.Left;
        // The size has to be set before the children are added, because their bounds are computed
        // from it: the icon becomes 15x15 and the label starts at x=15 with width 250-15=235.
        Size = new System.Drawing.Size(250, 15);
        Margin = new System.Windows.Forms.Padding(0);
        Padding = new System.Windows.Forms.Padding(0);

        PictureBox icon = new PictureBox
        {
            Image = attachementBmp,
            SizeMode = PictureBoxSizeMode.Zoom
        };
        Controls.Add(icon);
        icon.Location = new System.Drawing.Point(0, 0);
        // Using Height for both sides keeps the icon square and as tall as the row.
        icon.Size = new System.Drawing.Size(this.Height, this.Height);

        System.Windows.Forms.Label label = new System.Windows.Forms.Label
        {
            AutoSize = false
        };
        Controls.Add(label);
        label.Location = new System.Drawing.Point(icon.Width, 0);
        label.Size = new System.Drawing.Size(this.Width - icon.Width, this.Height);
        label.TextAlign = ContentAlignment.MiddleLeft;
        label.Text = Attachment.Name;

        // The panel and both child controls are wired to the same handlers, because clicks on a
        // child are raised on that child and not on the panel.
        this.MouseClick += (object sender, MouseEventArgs e) => this.label_attachement_mouseClick(sender, e);
        this.DoubleClick += (object sender, EventArgs e) => this.label_attachment_doubleClick(sender, e);

        icon.MouseClick += (object sender, MouseEventArgs e) => this.label_attachement_mouseClick(sender, e);
        icon.DoubleClick += (object sender, EventArgs e) => this.label_attachment_doubleClick(sender, e);

        label.MouseClick += (object sender, MouseEventArgs e) => this.label_attachement_mouseClick(sender, e);
        label.DoubleClick += (object sender, EventArgs e) => this.label_attachment_doubleClick(sender, e);
    }
    #endregion

    /// <summary>
    /// Clears the target panel first, so a null list leaves it empty. Otherwise it adds one row per
    /// attachment, in enumeration order, each with width aWidth and a 10-pixel top margin.
    /// </summary>
    public static void PopulatePanel(int aWidth, FlowLayoutPanel aPanel, IEnumerable<PdfAttachment.PdfAttachmentInformation> anAttachments)
    {
        aPanel.Controls.Clear();

        if (anAttachments == null)
            return;

        foreach (PdfAttachment.PdfAttachmentInformation anAttachment in anAttachments)
            aPanel.Controls.Add(new AttachmentItemPanel(anAttachment) { Width = aWidth, Margin = new System.Windows.Forms.Padding(0, 10, 0, 0) });
    }

    #region Functions for Context Menu
    /// <summary>
    /// Binds the shared menu to this row, then opens the attachment with the default application
    /// without showing the menu.
    /// </summary>
    private void label_attachment_doubleClick(object sender, EventArgs e)
    {
        if (share != null)
        {
            share.SetAttachment(this);
            share.OpenWithDefaultApp();
        }
    }

    /// <summary>
    /// Only the right button does anything. The row stays highlighted until the menu raises
    /// Closing. A new subscription is added on each show and removed again in the closing handler.
    /// </summary>
    private void label_attachement_mouseClick(object sender, MouseEventArgs e)
    {
        if (share != null && e.Button == MouseButtons.Right)
        {
            share.SetAttachment(this);

            share.Show(this, e.Location);
            this.BackColor = this._back_color_hover;
            share.Closing += this.attachment_ContextMenu_closing;
        }
    }

    /// <summary>
    /// The handler unsubscribes itself, so it runs once per show and handlers do not pile up across
    /// right-clicks on this row.
    /// </summary>
    private void attachment_ContextMenu_closing(object sender, ToolStripDropDownClosingEventArgs e)
    {
        share.Closing -= this.attachment_ContextMenu_closing;
        this.BackColor = this._back_color_default;
    }
    #endregion
}
