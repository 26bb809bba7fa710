using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using quateza.client.Classes.Utils;
using Xunit;

public class LicenseTests : ClientTest
{
    // Job 022-04: the start's product licence check (LicenseBootstrap.CheckLicense). With no licence
    // the trial question opens; "Yes" leads to the licence dialog, where a voucher is refused (the
    // licence server's address is hidden) and the refusal shown; cancelling leaves the client in trial.
    // The other answer continues the trial without the licence dialog.
    [Theory]
    [InlineData("m_publicButtonEnableDemoMode", true)]
    [InlineData("m_publicButtonClosePublicMessageBox", false)]
    public void LicenceDialogRefusesAVoucherAndTheStartFallsBackToTrial(string answer, bool licenceDialog)
    {
        var request = new PendingRequest();
        bool tried = false, refusalShown = false;
        using (var timer = new Timer { Interval = 100 })
        {
            timer.Tick += (s, e) =>
            {
                Form top = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible);
                if (top is SignatureWarningDialog)
                    ((Button)top.Controls.Find(answer, true)[0]).PerformClick();
                else if (top is LicenseForm && !tried)
                {
                    tried = true;
                    top.Controls.OfType<TextBox>().Single().Text = "VOUCHER-1";
                    top.BeginInvoke((Action)(() => ((Button)top.AcceptButton).PerformClick()));
                }
                else if (top is LicenseForm)
                    ((Button)top.CancelButton).PerformClick();
                else if (top != null && tried)
                {
                    refusalShown = true;
                    top.Close();
                }
            };
            timer.Start();
            typeof(LicenseBootstrap).GetMethod("CheckLicense", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { request });
        }
        Assert.Equal(licenceDialog, tried && refusalShown);
        Assert.Equal(ActivationResult.Trial, request.GetDataItem());
        Assert.False(File.Exists(ClientConstants.FileLicense));
    }
}
