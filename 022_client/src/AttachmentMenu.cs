using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

/// <summary>
/// Context menu of an attachment row: opens the attachment with the application the system
/// associates with its name (the data is written to a temp folder first).
/// </summary>
internal sealed class AttachmentMenu : ContextMenuStrip
{
    private AttachmentItemPanel attachment;

    public AttachmentMenu()
    {
        Items.Add(Translator.Translate("AttachmentMenu", "open"), null, (sender, e) => OpenWithDefaultApp());
    }

    public void SetAttachment(AttachmentItemPanel item)
    {
        attachment = item;
    }

    public void OpenWithDefaultApp()
    {
        if (attachment == null)
            return;
        string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Directory.CreateDirectory(dir);
        string file = Path.Combine(dir, Path.GetFileName(attachment.Attachment.Name));
        File.WriteAllBytes(file, attachment.Attachment.Data);
        Process.Start(file);
    }
}
