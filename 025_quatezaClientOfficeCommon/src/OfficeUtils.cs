/*
 * Helpers for handing documents to the installed client: choosing the PDF output folder, building
 * a PDF path that does not collide with an existing file, launching the client executable with the
 * encoded path, and showing message boxes. Install and configuration facts come from ClientInfo.
 * GetPdfPath and CreateDirectoryIfNotExisting take a folder such as the one from
 * DestinationDirectoryPath.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;

namespace quateza.Client.Office.Common
{
    public static class OfficeUtils
    {
        public static string DestinationDirectoryPath
        {
            get
            {
                // When the converter config exists, its target is used even if it is empty, and
                // the ?UserMyDocuments? token becomes the user's Documents folder. For example,
                // ?UserMyDocuments?\Out becomes C:\Users\name\Documents\Out. Otherwise a fixed
                // subfolder of Documents is used.
                if (ClientInfo.PrinterConfigPresent)
                {
                    var directory = ClientInfo.PrinterConfiguredTarget;
                    if (directory.Contains(@"?UserMyDocuments?"))
                    {
                        directory = directory.Replace(@"?UserMyDocuments?", Environment.GetFolderPath(Environment.SpecialFolder.Personal));
                    }
                    return directory;
                }
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "SIGNificantDocuments");
            }
        }


        public const string ClientB64Mark = "-b64";

        public static void OpenClient(string pdfToOpen)
        {
            // The checks run in order (install, executable file, then argument), and each failure
            // throws a plain Exception; Process.Start does not wait for the client to exit.
            if (!ClientInfo.ClientInstalled)
            {
                throw new Exception("Client is not installed");
            }

            if (!File.Exists(ClientInfo.ClientExePath))
            {
                throw new Exception("Client exe " + ClientInfo.ClientExePath + " does not exist");
            }

            if (string.IsNullOrEmpty(pdfToOpen))
            {
                throw new Exception("no pdf path given");
            }

            // The path is UTF-8 encoded and then Base64 encoded after the ClientB64Mark prefix, so
            // the quoted argument holds only letters, digits, +, / and =, never spaces or quotes.
            // For example, a.pdf becomes -b64 "YS5wZGY=".
            var directoryStartInfo = new ProcessStartInfo
                                         {
                                             FileName = ClientInfo.ClientExePath,
                                             Arguments = ClientB64Mark + " \"" + Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(pdfToOpen)) + "\""
                                         };
            Process.Start(directoryStartInfo);
        }

        public static void ShowInfoMessageBox(string message)
        {
            ShowMessageBox(message, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }

        public static string ExceptionToString(Exception ex)
        {
            // Null gives an empty string; otherwise the result is the exception's own ToString
            // text, which already includes the type, message, stack trace and inner exceptions.
            if (ex == null)
            {
                return "";
            }
            var sb = new StringBuilder();
            sb.Append(ex.Message);
            sb.Append(": ");
            sb.Append(Environment.NewLine);
            sb.Append(ex.Source);
            sb.Append(ex.TargetSite);
            sb.Append(Environment.NewLine);
            sb.Append(ex.StackTrace);
            if (ex.InnerException != null)
            {
                sb.Append("Inner Exception: ");
                sb.Append(ExceptionToString(ex.InnerException));
            }
            return ex.ToString();
        }

        public static string GetPdfPath(string documentName, string destinationDirectoryPath)
        {
            if (string.IsNullOrEmpty(documentName))
                throw new Exception("documentName is null");
            if (string.IsNullOrEmpty(destinationDirectoryPath))
                throw new Exception("destination path is null");

            // Any directory part and the extension of documentName are dropped and .pdf is added,
            // e.g. Report.docx with C:\Out gives C:\Out\Report.pdf.
            var documentNameWithoutExtension = Path.GetFileNameWithoutExtension(documentName);
            string path = Path.Combine(destinationDirectoryPath, documentNameWithoutExtension) + ".pdf";

            // While a file of that name exists, a fresh GUID suffix is tried, e.g.
            // C:\Out\Report_<guid>.pdf, so an existing file is never reused.
            while (File.Exists(path))
            {
                Guid guid = Guid.NewGuid();
                path = Path.Combine(destinationDirectoryPath, Path.GetFileNameWithoutExtension(documentNameWithoutExtension)) + "_" + guid + ".pdf";
            }
            return path;
        }

        public static void ShowErrorMessageBox(string message, Exception ex)
        {
            var output = new StringBuilder();
            if (!String.IsNullOrEmpty(message))
                output.Append(message);

            // The separator line appears only when both a message and an exception are given.
            if (!String.IsNullOrEmpty(message) && ex != null)
            {
                output.Append(Environment.NewLine);
                output.Append("----------------------------");
                output.Append(Environment.NewLine);
            }

            if (ex != null)
                output.Append(ExceptionToString(ex));

            ShowMessageBox(output.ToString(), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public static DialogResult ShowMessageBox(string message, string title, MessageBoxButtons buttons, MessageBoxIcon icons)
        {
            return MessageBox.Show(message, title, buttons, icons);
        }

        public static void CreateDirectoryIfNotExisting(string directory)
        {
            // Any failure, including a directory still missing after creation, becomes an
            // OfficeUtilsException with FailedCreateDirectory; the original exception is not
            // attached as its inner exception.
            try
            {
                if (!Directory.Exists(directory))
                {
                    Directory.CreateDirectory(directory);
                    if (!Directory.Exists(directory))
                        throw new ApplicationException("Directory missing after creation");
                }
            }
            catch (Exception)
            {
                throw new OfficeUtilsException(OfficeUtilsException.Error.FailedCreateDirectory);
            }

        }
    }

    public class OfficeUtilsException : Exception
    {
        /// <summary>
        /// The name of the error value doubles as the exception message, e.g.
        /// FailedCreateDirectory.
        /// </summary>
        public enum Error
        {
            FailedCreateDirectory = 0
        }

        public Error ErrorCode { get; private set; }

        public OfficeUtilsException(Error error)
            : base(error.ToString())
        {
            ErrorCode = error;
        }

        public OfficeUtilsException(Error error, Exception innerException)
            : base(error.ToString(), innerException)
        {
            ErrorCode = error;
        }

    }

}
