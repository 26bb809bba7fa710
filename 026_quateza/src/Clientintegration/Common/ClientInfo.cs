/*
 * Discovers the installed client from the machine-wide uninstall registry entry and derives the
 * install folder, client exe, license file and PDF converter config from it. The 32-bit uninstall
 * key is tried first, then the Wow6432Node key. The install folder is the directory part of the
 * uninstall string, and every other path is built under that folder. Nothing is cached: each
 * property re-reads the registry and file system, and most properties return an empty string
 * instead of throwing when the entry is absent.
 */
using System;
using Microsoft.Win32;
using System.IO;
using System.Xml;

namespace quateza.Clientintegration.Common {
  public class ClientInfo {

    public const string CLIENT_UNINSTALLREG = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\SIGNificant Client";
    public const string CLIENT_UNINSTALLREG2 = @"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall\SIGNificant Client";
    public const string CLIENT_UNINSTALLSTRING = "UninstallString";

    public const string CLIENT_EXE_1 = "SIGNificantOfflineClient.exe";
    public const string CLIENT_EXE_2 = "SIGNificantClient.exe";

    public const string PRINTER_CONFIGPATH = @"Utilities\convertps2pdf\ConvertPS2PDF.exe.config";
    public const string PRINTER_CONFIGENTRY = "TargetDirectoryPath";

    public const string CLIENT_LICENSE = "license.xml";

    public static bool Client_Installed {
      get {
        try {
          // Any exception while resolving the folder, for example from a path string Path rejects,
          // is reported as not installed.
          return Client_UninstallstringPresent && !String.IsNullOrEmpty(Client_InstallDirectory) && Directory.Exists(Client_InstallDirectory);
        }
        catch {
          return false;
        }
      }
    }

    public static bool Client_UninstallstringPresent {
      get {
        RegistryKey k = Registry.LocalMachine.OpenSubKey(CLIENT_UNINSTALLREG);

        // hack for x64 versions
        if (k == null) {
            k = Registry.LocalMachine.OpenSubKey(CLIENT_UNINSTALLREG2);

            if (k == null) {
              return false;
            }
        }

        var val = k.GetValue(CLIENT_UNINSTALLSTRING, String.Empty);

        return val != null && !String.IsNullOrEmpty(val.ToString());
      }
    }

    private static string GetUninstallString(string key) {
        RegistryKey k = Registry.LocalMachine.OpenSubKey(key);
        if (k == null) {
            return String.Empty;
        }

        var val = k.GetValue(CLIENT_UNINSTALLSTRING, String.Empty);
        if (val == null) {
            return String.Empty;
        }

        return val.ToString();
    }

    public static String Client_Uninstallstring {
      get {
        if (!Client_UninstallstringPresent) {
            return String.Empty;
        }

        string res = GetUninstallString(CLIENT_UNINSTALLREG);
        if (string.IsNullOrEmpty(res)) {
            res = GetUninstallString(CLIENT_UNINSTALLREG2);
        }

        return res;
      }
    }

    public static string Client_InstallDirectory {
      get {
        if (!Client_UninstallstringPresent) {
          return String.Empty;
        }

        return Path.GetDirectoryName(Client_Uninstallstring);
      }
    }

    public static string Client_ExePath {
      get {
        if (!Client_UninstallstringPresent) {
          return String.Empty;
        }
        string path1 = Path.Combine(Client_InstallDirectory, CLIENT_EXE_1);
        string path2 = Path.Combine(Client_InstallDirectory, CLIENT_EXE_2);

        // CLIENT_EXE_2 is preferred when it exists; otherwise the CLIENT_EXE_1 path is returned
        // without checking that it exists, so callers must still test it.
        if (File.Exists(path2)) return path2;
        return path1;
      }
    }

    public static string Client_LicensePath {
      get {
        if (!Client_UninstallstringPresent) {
          return String.Empty;
        }

        return Path.Combine(Client_InstallDirectory, CLIENT_LICENSE);
      }
    }

    public static bool Printer_ConfigPresent {
      get {
        if (!Client_Installed) {
            return false;
        }

        try {
          var configFilePath  = Path.Combine(Client_InstallDirectory, PRINTER_CONFIGPATH);
          return File.Exists(configFilePath);
        }
        catch {
          return false;
        }
      }
    }

    public static string Printer_ConfiguredTarget {
      get {
        if (!Printer_ConfigPresent) {
            return String.Empty;
        }

        try {
          XmlDocument doc = new XmlDocument();
          // The config is read as an appSettings document, and a missing entry, unreadable file or
          // malformed XML all produce an empty string.
          doc.Load(Path.Combine(Client_InstallDirectory, PRINTER_CONFIGPATH));

          var res = AppConfig.GetAppConfigValue(doc, PRINTER_CONFIGENTRY);

          return string.IsNullOrEmpty(res) ? String.Empty : res;
        }
        catch {
          return String.Empty;
        }
      }
    }

  }
}
