/*
 * Office-side helpers that pick the folder for generated PDFs, launch the installed client on a
 * PDF, show message boxes and create folders. Folder and client lookups read the static ClientInfo
 * properties, which query the registry and install folder on every access, so results reflect the
 * machine at call time. OpenClient checks the installation and the exe before handing off to
 * CommonUtils.OpenClient, which checks the exe again and starts the process. Both message-box
 * helpers go through ShowMessageBox, and directory failures surface as OfficeUtilsException.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows.Forms;
using quateza.Clientintegration.Common;

namespace quateza.Client.Office2007.Common {
  public static class OfficeUtils {
    #region Const
    /// <summary>
    /// Same value as CommonUtils.CLIENT_B64MARK, which is the copy the launch code actually puts on
    /// the command line.
    /// </summary>
    public const string CLIENT_B64MARK = "-b64";
    #endregion

    public static string DestinationDirectoryPath {
      get {
        // When the converter config file exists, its TargetDirectoryPath entry wins; if that entry
        // is missing or unreadable, Printer_ConfiguredTarget yields an empty string, which is
        // returned unchanged.
        if (ClientInfo.Printer_ConfigPresent) {
          var path = ClientInfo.Printer_ConfiguredTarget;
          // Every occurrence of the token is replaced, so a target of ?UserMyDocuments?\Signed
          // becomes the user's Documents folder followed by \Signed.
          if (path.Contains("?UserMyDocuments?")) {
            path = path.Replace("?UserMyDocuments?", Environment.GetFolderPath(Environment.SpecialFolder.Personal));
          }
          return path;
        }
        else {
          // Without a converter config, PDFs go to a SIGNificantDocuments folder under the user's
          // Documents folder.
          return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), @"SIGNificantDocuments");
        }
      }
    }

    public static void OpenClient(string pdfToOpen) {
      // The install check comes first because Client_ExePath returns an empty string when no
      // uninstall entry exists, which would make the file check below meaningless.
      if (!Clientintegration.Common.ClientInfo.Client_Installed) {
        throw new Exception("Client is not installed");
      }

      if (!File.Exists(Clientintegration.Common.ClientInfo.Client_ExePath)) {
        throw new Exception("Client exe " + Clientintegration.Common.ClientInfo.Client_ExePath + " does not exist");
      }

      Clientintegration.Common.CommonUtils.OpenClient(Clientintegration.Common.ClientInfo.Client_ExePath, pdfToOpen);
    }

    public static void ShowInfoMessageBox(string message) {
      // show msgbox
      ShowMessageBox(message, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
    }

    public static string ExceptionToString(Exception ex) {
      // A null exception yields an empty string, so callers can pass an optional exception without
      // checking it.
      if (ex == null) {
        return "";
      }

      StringBuilder b = new StringBuilder();
      b.Append(ex.Message);
      b.Append(": ");
      b.Append(Environment.NewLine);
      b.Append(ex.Source);
      b.Append(ex.TargetSite);
      b.Append(Environment.NewLine);
      b.Append(ex.StackTrace);

      if (ex.InnerException != null) {
        b.Append("Inner Exception: ");
        b.Append(ExceptionToString(ex.InnerException));
      }

      return ex.ToString();
    }

    public static void ShowErrorMessageBox(string message, Exception ex) {
      StringBuilder b = new StringBuilder();
      if (!String.IsNullOrEmpty(message)) {
        b.Append(message);
      }
      // The dashed separator is added only when both a message and an exception are present, so a
      // lone part is shown without it.
      if (!String.IsNullOrEmpty(message) && ex != null) {
        b.Append(Environment.NewLine);
        b.Append("----------------------------");
        b.Append(Environment.NewLine);
      }
      if (ex != null) {
        b.Append(ExceptionToString(ex));
      }

      // show msgbox
      ShowMessageBox(b.ToString(), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
    }

    /// <summary>
    /// Central wrapper for MessageBox.Show; it returns the button the user pressed.
    /// </summary>
    public static DialogResult ShowMessageBox(string message, string title, MessageBoxButtons buttons, MessageBoxIcon icons) {
      return MessageBox.Show(message, title, buttons, icons);
    }

    public static void CreateDirectoryIfNotExisting(string directory) {
      try {
        // An existing directory is left untouched and no exception is thrown.
        if (!Directory.Exists(directory)) {
          Directory.CreateDirectory(directory);
          if (!Directory.Exists(directory)) {
            throw new ApplicationException("Directory missing after creation");
          }
        }
      }
      catch (Exception) {
        // Any failure, including the folder still missing after CreateDirectory, is replaced by
        // FailedCreateDirectory without the original exception attached.
        throw new OfficeUtilsException(OfficeUtilsException.Error.FailedCreateDirectory);
      }
    }
  }
}
