using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;

/// <summary>
/// Lets the user pick one of the given signing certificates (a CertificatePickerControl with OK and
/// Cancel).
/// </summary>
internal sealed class CertificateSelectionDialog : AccentForm
{
    private readonly CertificatePickerControl picker = new CertificatePickerControl();
    private readonly Button okButton = new Button();
    private readonly Button cancelButton = new Button();

    public CertificateSelectionDialog(PendingRequest request)
        : base(request)
    {
        picker.SetBounds(12, 12, 476, 300);
        okButton.SetBounds(332, 324, 75, 23);
        okButton.Text = Translator.Translate("CertificateSelectionDialog", "ok");
        okButton.DialogResult = DialogResult.OK;
        cancelButton.SetBounds(413, 324, 75, 23);
        cancelButton.Text = Translator.Translate("CertificateSelectionDialog", "cancel");
        cancelButton.DialogResult = DialogResult.Cancel;
        ClientSize = new System.Drawing.Size(500, 359);
        Controls.AddRange(new Control[] { picker, okButton, cancelButton });
        AcceptButton = okButton;
        CancelButton = cancelButton;
        InitializeForm();
    }

    public void SetCertificates(X509Certificate2Collection certificates)
    {
        picker.SetCertificates(certificates);
    }

    public X509Certificate2 GetSelectedCertificate()
    {
        return picker.GetSelectedCertificate();
    }
}
