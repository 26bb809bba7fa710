/*
 * Locates an installed desktop client through its uninstall entry in the local machine registry,
 * checking the native path first and the Wow6432Node path second. The install directory is the
 * folder of the uninstall command. The client executable and a converter config file are found
 * from that folder. PrinterConfiguredTarget reads the config through AppConfig.GetAppConfigValue.
 * Every property re-reads the registry or disk on each call; nothing is cached.
 */
using System;
using Microsoft.Win32;
using System.Xml;
using System.IO;

namespace quateza.Client.Office.Common
{
    public class ClientInfo
    {
        // uninstall infos for 32bit and 64bit

        public const string ClientUninstallreg = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\SIGNificant Client";
        public const string ClientUninstallreg2 = @"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall\SIGNificant Client";
        public const string UninstallString = "UninstallString";

        /// <summary>
        /// True only when an uninstall command exists and its folder exists on disk; any exception,
        /// such as from registry access or path handling, yields false.
        /// </summary>
        public static bool ClientInstalled
        {
            get
            {
                try
                {
                    return ClientUninstallstringPresent
                        && (!String.IsNullOrEmpty(ClientInstallDirectory) && Directory.Exists(ClientInstallDirectory));
                }
                catch
                {
                    return false;
                }
            }
        }

        public static bool ClientUninstallstringPresent
        {
            get
            {
                // The Wow6432Node key is tried only when the native key is absent, not when it
                // exists with an empty value.
                var uninstallKey = Registry.LocalMachine.OpenSubKey(ClientUninstallreg);
                if (uninstallKey == null)
                {
                    uninstallKey = Registry.LocalMachine.OpenSubKey(ClientUninstallreg2);
                }
                if (uninstallKey == null)
                {
                    return false;
                }

                // A missing value defaults to an empty string, so presence means a non-empty
                // value.
                var uninstallString = uninstallKey.GetValue(UninstallString, String.Empty);
                return uninstallString != null && !String.IsNullOrEmpty(uninstallString.ToString());
            }
        }

        private static string GetUninstallString(string key)
        {
            var uninstallKey = Registry.LocalMachine.OpenSubKey(key);
            if (uninstallKey == null)
            {
                return string.Empty;
            }
            var uninstallString = uninstallKey.GetValue(UninstallString, String.Empty);
            if (uninstallString == null)
            {
                return string.Empty;
            }
            return uninstallString.ToString();
        }

        public static string ClientUninstallstring
        {
            get
            {
                // The fallback to the second key here also happens when the first key exists but
                // its value is empty, which the presence check does not do.
                if (!ClientUninstallstringPresent)
                {
                    return string.Empty;
                }

                string str = GetUninstallString(ClientUninstallreg);
                if (string.IsNullOrEmpty(str))
                {
                    str = GetUninstallString(ClientUninstallreg2);
                }

                return str;
            }
        }

        public const string ClientExe1 = "SIGNificantOfflineClient.exe";
        public const string ClientExe2 = "SIGNificantClient.exe";

        public static string ClientInstallDirectory
        {
            get
            {
                if (!ClientUninstallstringPresent)
                    return string.Empty;
                return Path.GetDirectoryName(ClientUninstallstring);
            }
        }

        public static string ClientExePath
        {
            get
            {
                if (!ClientUninstallstringPresent)
                    return string.Empty;
                // ClientExe2 is preferred when it exists; otherwise the ClientExe1 path is
                // returned without checking it, leaving that check to callers such as
                // OfficeUtils.OpenClient.
                var path1 = Path.Combine(ClientInstallDirectory, ClientExe1);

                var path2 = Path.Combine(ClientInstallDirectory, ClientExe2);
                if (File.Exists(path2))
                {
                    return path2;
                }
                return path1;
            }
        }

        public const string PrinterConfigpath = @"Utilities\convertps2pdf\ConvertPS2PDF.exe.config";
        public const string PrinterConfigentry = "TargetDirectoryPath";


        public static bool PrinterConfigPresent
        {
            get
            {
                // A full install check runs first, then the converter config is looked up relative
                // to the install folder; exceptions give false.
                if (!ClientInstalled)
                {
                    return false;
                }

                try
                {
                    var cfgfile = Path.Combine(ClientInstallDirectory, PrinterConfigpath);
                    return File.Exists(cfgfile);
                }
                catch
                {
                    return false;
                }
            }
        }

        public static string PrinterConfiguredTarget
        {
            get
            {
                // Yields the TargetDirectoryPath appSettings value, or an empty string when the
                // config is missing, unreadable, not valid XML, or lacks the entry.
                if (!PrinterConfigPresent)
                {
                    return string.Empty;
                }

                try
                {
                    var cfgfile = Path.Combine(ClientInstallDirectory, PrinterConfigpath);
                    var doc = new XmlDocument();
                    doc.Load(cfgfile);
                    var value = AppConfig.GetAppConfigValue(doc, PrinterConfigentry);
                    if (!String.IsNullOrEmpty(value))
                    {
                        return value;
                    }
                    return string.Empty;
                }
                catch
                {
                    return string.Empty;
                }
            }
        }

    }
}
