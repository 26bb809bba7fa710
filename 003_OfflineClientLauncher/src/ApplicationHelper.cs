/*
 * Static helpers for a Windows Forms launcher: they resolve a data folder from AppConfig, start
 * the configured client executable with a Base64-encoded argument, pick unused file names, create
 * folders and show message boxes. User-facing text comes from ResourceStrings by numeric key. On
 * the error path, ShowError puts FormatException's text into one dialog and shows it through
 * ShowMessage.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows.Forms;

public static class ApplicationHelper
{
    /// <summary>
    ///     Gets the path to the data directory
    /// </summary>
    public static string GetDataPath()
    {
        // A configured cache path wins, and any occurrence of a ResourceStrings token in it is
        // replaced with the user's Personal (Documents) folder. Without a cache path, a fixed
        // subfolder under that same folder is returned.
        if (AppConfig.HasCachePath())
        {
            var path = AppConfig.GetCachePath();

            if (path.Contains(ResourceStrings.Get(-703109270)))
            {
                path = path.Replace(ResourceStrings.Get(-703109270),
                    Environment.GetFolderPath(Environment.SpecialFolder.Personal));
            }

            return path;
        }

        return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal),
            ResourceStrings.Get(-703111095));
    }

    public static void OpenDocument(string password)
    {
        // Three checks run before launch, each throwing a plain Exception on failure: command-line
        // arguments must be present, the client executable must exist on disk, and the password
        // must be non-empty.
        if (!AppConfig.HasCommandLineArgs()) { throw new Exception(ResourceStrings.Get(-703111058)); }

        if (!File.Exists(AppConfig.GetClientFilename()))
        {
            throw new Exception(ResourceStrings.Get(-703109762) + AppConfig.GetClientFilename() +
                                ResourceStrings.Get(-703109663));
        }

        if (string.IsNullOrEmpty(password))
        {
            throw new Exception(ResourceStrings.Get(-703109780));
        }

        // The password is passed as UTF-8 Base64 between two ResourceStrings pieces, so spaces or
        // quotes in it cannot split the command line; for example "ab" becomes "YWI=".
        Process.Start(new ProcessStartInfo
        {
            FileName = AppConfig.GetClientFilename(),
            Arguments = ResourceStrings.Get(-703109884) +
                        Convert.ToBase64String(Encoding.UTF8.GetBytes(password)) +
                        ResourceStrings.Get(-703109833)
        });
    }

    public static void ShowInfo(string message)
    {
        ShowMessage(message, string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Information);
    }

    public static string FormatException(Exception ex)
    {
        if (ex == null) { return string.Empty; }

        StringBuilder sb = new StringBuilder();

        sb.Append(ex.Message);
        sb.Append(ResourceStrings.Get(-703111168));
        sb.Append(Environment.NewLine);
        sb.Append(ex.Source);
        sb.Append(ex.TargetSite);
        sb.Append(Environment.NewLine);
        sb.Append(ex.StackTrace);

        if (ex.InnerException != null)
        {
            sb.Append(ResourceStrings.Get(-703111113));
            sb.Append(FormatException(ex.InnerException));
        }

        return ex.ToString();
    }

    public static string GenerateUniqueFileName(string sourceFilename, string destinationFolder)
    {
        if (string.IsNullOrEmpty(sourceFilename)) { throw new Exception(ResourceStrings.Get(-703109849)); }

        if (string.IsNullOrEmpty(destinationFolder))
        {
            throw new Exception(ResourceStrings.Get(-703110436));
        }

        // The first candidate is the source name without its extension, placed in
        // destinationFolder, plus a ResourceStrings suffix. While that file exists, a new GUID is
        // inserted before the suffix, so the loop ends once an unused name turns up.
        var filename = Path.GetFileNameWithoutExtension(sourceFilename);
        var fullFilename = Path.Combine(destinationFolder, filename) + ResourceStrings.Get(-703110403);

        while (File.Exists(fullFilename))
        {
            fullFilename = Path.Combine(destinationFolder, Path.GetFileNameWithoutExtension(filename)) +
                           ResourceStrings.Get(-703110430) + Guid.NewGuid() + ResourceStrings.Get(-703110403);
        }

        return fullFilename;
    }

    /// <summary>
    ///     Shows an error message in a message box
    /// </summary>
    /// <param name="message">Message to show</param>
    /// <param name="ex">Exception to show info about</param>
    public static void ShowError(string message, Exception ex)
    {
        var sb = new StringBuilder();
        if (!string.IsNullOrEmpty(message)) { sb.Append(message); }

        // The separator line is added only when both a message and an exception are present; with
        // neither, an empty error box is still shown.
        if (!string.IsNullOrEmpty(message) && ex != null)
        {
            sb.Append(Environment.NewLine);
            sb.Append(ResourceStrings.Get(-703111121));
            sb.Append(Environment.NewLine);
        }

        if (ex != null) { sb.Append(FormatException(ex)); }
        ShowMessage(sb.ToString(), ResourceStrings.Get(-703110708), MessageBoxButtons.OK, MessageBoxIcon.Error);
    }

    public static DialogResult ShowMessage(string message, string caption, MessageBoxButtons buttons,
        MessageBoxIcon icon)
    {
        return MessageBox.Show(message, caption, buttons, icon);
    }

    /// <summary>
    ///     Create the directory, if it does not exist
    /// </summary>
    /// <param name="path">path to use</param>
    public static void EnsureDirectory(string path)
    {
        try
        {
            // A failed recheck after CreateDirectory and any other failure, including a null path,
            // all surface as AppException with FailedCreateDirectory; the original exception is
            // not kept.
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);

                if (!Directory.Exists(path))
                {
                    throw new ApplicationException(ResourceStrings.Get(-703110672));
                }
            }
        }
        catch (Exception) { throw new AppException(AppException.ErrorCode.FailedCreateDirectory); }
    }
}
