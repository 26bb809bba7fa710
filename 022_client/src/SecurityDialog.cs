using System;
using System.Windows.Forms;

/// <summary>
/// Shows what the open document permits: its permission level and whether editing, saving,
/// printing and signing are allowed.
/// </summary>
sealed class SecurityDialog : AccentForm
{
    public SecurityDialog(PendingRequest request, byte[] data, string password) : base(request)
    {
        SigningOptions options = request.GetPdf().Options;
        TextBox text = new TextBox() { Multiline = true, ReadOnly = true, Dock = DockStyle.Fill };
        text.Text = "Permissions: " + options.GetPermissions() + Environment.NewLine
            + "Edit: " + options.GetAllowEdit() + Environment.NewLine
            + "Save: " + options.GetAllowSave() + Environment.NewLine
            + "Print: " + options.GetAllowPrint() + Environment.NewLine
            + "Sign: " + options.GetAllowSign();
        Controls.Add(text);
        InitializeForm();
    }
}
