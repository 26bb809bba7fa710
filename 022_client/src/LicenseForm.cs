using System;
using System.Windows.Forms;
using quateza.client.Classes.Utils;
using quateza.Sdk.Licensing.ProductLicense;

/// <summary>
/// Licence activation: a voucher is exchanged at the licence server for a licence, which is then
/// stored as the client's licence file. Closing without a voucher leaves the licence as it is.
/// </summary>
internal sealed class LicenseForm : BaseForm
{
    private static readonly log4net.ILog Log = log4net.LogManager.GetLogger(typeof(LicenseForm));

    private readonly TextBox voucherTextBox = new TextBox();
    private readonly Button okButton = new Button();
    private readonly Button cancelButton = new Button();
    private bool licenseChanged;

    public LicenseForm(PendingRequest request)
        : base(request)
    {
        voucherTextBox.SetBounds(12, 12, 276, 20);
        okButton.SetBounds(132, 44, 75, 23);
        okButton.Text = Translator.Translate("LicenseForm", "ok");
        okButton.Click += OnOkClicked;
        cancelButton.SetBounds(213, 44, 75, 23);
        cancelButton.Text = Translator.Translate("LicenseForm", "cancel");
        cancelButton.DialogResult = DialogResult.Cancel;
        ClientSize = new System.Drawing.Size(300, 79);
        Controls.AddRange(new Control[] { voucherTextBox, okButton, cancelButton });
        AcceptButton = okButton;
        CancelButton = cancelButton;
        Text = Translator.Translate("LicenseForm", "title");
        InitializeForm();
    }

    public bool IsLicenseChanged()
    {
        return licenseChanged;
    }

    private void OnOkClicked(object sender, EventArgs e)
    {
        try
        {
            License license = LicenseCheck.IssueVoucher(voucherTextBox.Text.Trim());
            LicenseCheck.SetLicense(license, ClientConstants.FileLicense);
            licenseChanged = true;
            DialogResult = DialogResult.OK;
        }
        catch (Exception ex)
        {
            Log.Error("Licence activation failed", ex);
            quateza.Sdk.WinFormControls.Dialogs.MessageBoxes.Show(this, ex.Message, Translator.Translate("LicenseForm", "title"), MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
