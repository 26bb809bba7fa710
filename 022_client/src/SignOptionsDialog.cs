/*
 * Dialog that asks for a signing mode (tablet, mobile or anywhere) plus an extra option checkbox.
 * The designer layout is built first, then the base form is initialized, and then each caption is
 * replaced with a translated one keyed under the dialog's name. Checking a radio button toggles
 * the extra checkbox or an info row, whose link and picture both open the same target.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;

internal sealed partial class SignOptionsDialog : AccentForm
{
    public SignOptionsDialog(PendingRequest request) : base(request)
    {
        InitializeComponent();
        Shown += new EventHandler(Dialog_Shown);

        InitializeForm();

        btnOK.Text = Translator.Translate(StringResolver.GetString(-378133771));
        cancelBtn.Text = Translator.Translate(StringResolver.GetString(-378131209));
        rbTablet.Text = Translator.Translate(StringResolver.GetString(-378085762), StringResolver.GetString(-378085880));
        rbMobile.Text = Translator.Translate(StringResolver.GetString(-378085762), StringResolver.GetString(-378085857));
        rbAnywhere.Text = Translator.Translate(StringResolver.GetString(-378085762), StringResolver.GetString(-378085847));
        cbExtraOption.Text = Translator.Translate(StringResolver.GetString(-378085762), StringResolver.GetString(-378085831));
        label1.Text = Translator.Translate(StringResolver.GetString(-378085762), StringResolver.GetString(-378131266));
        linkLabel1.Text = Translator.Translate(StringResolver.GetString(-378085762), StringResolver.GetString(-378085688));
        label2.Text = Translator.Translate(StringResolver.GetString(-378085762), StringResolver.GetString(-378085670));
    }
    private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(StringResolver.GetString(-378085762));

    /// <summary>
    /// Runs when the dialog first appears: it raises the dialog above other windows and puts focus
    /// on the tablet choice.
    /// </summary>
    private void Dialog_Shown(object sender, EventArgs e)
    {
        BringToFront();
        rbTablet.Focus();
    }

    public ModeChoice GetSelectedMode()
    {
        // Checks tablet, then mobile; any other state, including nothing checked, yields Anywhere.
        return rbTablet.Checked ? ModeChoice.Tablet : rbMobile.Checked ? ModeChoice.Mobile : ModeChoice.Anywhere;
    }

    public bool IsExtraOptionChecked()
    {
        return cbExtraOption.Checked;
    }

    private void rbTablet_CheckedChanged(object sender, EventArgs e)
    {
        // The checkbox shows only when tablet is not selected; the designer starts with tablet
        // checked and the box hidden.
        cbExtraOption.Visible = !rbTablet.Checked;
    }

    private void OpenInfoLink()
    {
        try
        {
            Process.Start(StringResolver.GetString(-378085661));
        }
        catch (Exception e)
        {
            // A failure to start the target is logged and swallowed, so the dialog stays open.
            logger.Error(StringResolver.GetString(-378085715), e);
        }
    }

    private void pictureBox2_Click(object sender, EventArgs e)
    {
        OpenInfoLink();
    }

    private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
        OpenInfoLink();
    }

    private void rbAnywhere_CheckedChanged(object sender, EventArgs e)
    {
        flowLayoutPanel1.Visible = rbAnywhere.Checked;
    }
}
