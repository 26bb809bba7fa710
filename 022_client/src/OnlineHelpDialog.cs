using System;
using System.IO;
using System.Windows.Forms;

/// <summary>
/// Shows a help page of the client, a file below the application folder, in a browser view.
/// </summary>
internal sealed class OnlineHelpDialog : BaseForm
{
    private readonly WebBrowser browser;

    public OnlineHelpDialog(string appDir, string page)
    {
        browser = new WebBrowser();
        browser.Dock = DockStyle.Fill;
        Controls.Add(browser);
        Width = 800;
        Height = 600;
        browser.Url = new Uri(Path.Combine(appDir, page));
        InitializeForm();
    }

    public void ShowHelp(BaseForm owner)
    {
        ShowWithOverlay(owner);
    }
}
