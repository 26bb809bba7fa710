/*
 * Dims an owner window with a half-transparent borderless form and, once that form is on screen,
 * shows a second dialog modally on top of it, returning that dialog's result as the overlay's own.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

internal sealed class ModalOverlayForm : Form
{
    public ModalOverlayForm()
    {
        ControlBox = false;
        MinimizeBox = false;
        MaximizeBox = false;
        ShowIcon = false;
        ShowInTaskbar = false;
        FormBorderStyle = FormBorderStyle.None;
        BackColor = SkinDocument.Ink;
        Opacity = 0.5;
        StartPosition = FormStartPosition.Manual;
    }

    public DialogResult ShowOverlay(Form aOwner, Form aDynamicDialog)
    {
        return ShowOverlay(aOwner, aOwner.DesktopBounds, aDynamicDialog);
    }

    public DialogResult ShowOverlay(Form aOwner, Rectangle rect, Form aDynamicDialog)
    {
        m_vDynamicDialog = aDynamicDialog;
        Location = rect.Location;
        Size = rect.Size;

        Shown += DynamicDialog_Shown;

        if (aOwner != null)
        {
            aOwner.BringToFront();
        }

        TopMost = aDynamicDialog.TopMost;
        return base.ShowDialog(aOwner);
    }

    private void DynamicDialog_Shown(object sender, EventArgs e)
    {
        // Unsubscribing first keeps a later ShowOverlay call on this instance from opening the
        // dialog twice.
        Shown -= DynamicDialog_Shown;
        BringToFront();

        // Setting DialogResult closes the modal overlay, so it disappears as soon as the dialog
        // returns.
        DialogResult = m_vDynamicDialog.ShowDialog(this);
    }


    private Form m_vDynamicDialog = null;
}
