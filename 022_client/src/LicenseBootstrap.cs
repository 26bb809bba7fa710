/*
 * Starts the desktop client. Start logs a startup summary, prepares Windows Forms, can end other
 * running instances, works out the license state into a PendingRequest, and then runs the main
 * window with that request and a file path taken from the arguments. CheckLicense fills the
 * request through SetSequence and SetDataItem. It shows license dialogs and calls itself again
 * whenever a dialog reports a changed license. Any exception that escapes startup is logged and
 * shown in a message box, and then the application exits.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Management;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using log4net;
using quateza.client.Classes.Utils;
using quateza.Sdk.Licensing.ProductLicense.Internal;

internal static class LicenseBootstrap
{
    #region Logger

    /// <summary>
    /// The logger is named after the declaring type, found through reflection on the current
    /// method.
    /// </summary>
    private static readonly ILog Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    #endregion Logger

    #region license helper

    /// <summary>
    /// Maps the file license state onto the request. Expired gives Unlicensed with sequence 0, and
    /// TimeLimited gives Licensed with the remaining days. Demo, or any other state, ends as Trial
    /// with sequence 0 unless the license changes in a dialog. Exceptions are logged and also end
    /// as Trial.
    /// </summary>
    private static void CheckLicense(PendingRequest license)
    {
        try
        {
            // perform system-wide license check
            var fileLicenseCheck = LicenseCheck.Perform(ClientConstants.FileLicense, true);

            if (fileLicenseCheck.State == LicenseCheck.LicenseState.Expired)
            {
                license.SetSequence(0);
                license.SetDataItem(ActivationResult.Unlicensed);

                return;
            }

            if (fileLicenseCheck.State == LicenseCheck.LicenseState.TimeLimited)
            {
                // The sequence carries the remaining days. For example, 5 days left stores 5, and
                // because that is 7 or less the license dialog below still opens.
                license.SetSequence(fileLicenseCheck.RemainingDays);
                license.SetDataItem(ActivationResult.Licensed);

                if (fileLicenseCheck.RemainingDays <= 7)
                {
                    // still display license dialog after a license check.
                    using (var licenseChallenge = new LicenseForm(license))
                    {
                        // The dialog is laid out over the bounds of the first screen in
                        // Screen.AllScreens.
                        licenseChallenge.ShowWithOverlay(null, licenseChallenge.GetMaximumBoundsIncludingShadow(Screen.AllScreens[0].Bounds));
                        if (licenseChallenge.IsLicenseChanged())
                        {
                            // The license is checked again from the start after the dialog changed
                            // it.
                            CheckLicense(license);
                            return;
                        }
                    }
                }
                // With more than 7 days left, or when no change was made in the dialog, the
                // Licensed result set above stands.
                return;
            }
            bool showDialog;

            if (fileLicenseCheck.State == LicenseCheck.LicenseState.Demo)
            {
                // ask if trial should be continued
                using (SignatureWarningDialog continueTrial = new SignatureWarningDialog(license))
                {
                    // Only a Yes answer leads on to the license dialog. Any other answer records
                    // Trial.
                    showDialog = DialogResult.Yes == continueTrial.ShowWithOverlay(null, continueTrial.GetMaximumBoundsIncludingShadow(Screen.AllScreens[0].Bounds));
                }
            }
            else
            {
                showDialog = true;
            }

            if (!showDialog)
            {
                license.SetSequence(0);
                license.SetDataItem(ActivationResult.Trial);

                return;
            }

            // still display license dialog after a license check.
            using (var licenseChallenge = new LicenseForm(license))
            {
                licenseChallenge.ShowWithOverlay(null, licenseChallenge.GetMaximumBoundsIncludingShadow(Screen.AllScreens[0].Bounds));
                if (licenseChallenge.IsLicenseChanged())
                {
                    // The return keeps the fallback below from overwriting the result of the
                    // recheck.
                    CheckLicense(license);
                    return;
                }
            }
        }
        catch (Exception ex)
        {
            Logger.Error("Exception during license check", ex);
        }
        // safe fallback
        license.SetSequence(0);
        license.SetDataItem(ActivationResult.Trial);
    }

    #endregion license helper

    #region helper

    /// <summary>
    /// Gets the File from an Argument
    /// </summary>
    /// <param name="args">The arguments to check for a file path</param>
    /// <returns>A file path or null when no file is found in the arguments</returns>
    private static string GetFilePath(string[] args)
    {
        if (args.Length > 0)
        {
            // When args[0] equals the URL scheme prefix, the path arrives Base64 encoded in
            // args[1]. Otherwise args[0] is used as the path just as given.
            if (args[0] == ClientConstants.UrlSchemaPrefix)
            {
                if (args.Length < 2)
                {
                    return null;
                }
                // Invalid Base64 throws a FormatException. It is not caught here, so it reaches
                // the catch in Start.
                return Encoding.UTF8.GetString(Convert.FromBase64String(args[1]));
            }
            return args[0];
        }

        return null;
    }

    private static void ApplicationThreadExit(object sender, EventArgs e)
    {
        Logger.Info("Application Thread Exit , addFinishedFilesAndShutdown Computer.");
    }

    /// <summary>
    /// Trims the "secret" parameter of the command line
    /// (includes customer secret and pw)
    /// </summary>
    /// <param name="commandLine"></param>
    /// <returns></returns>
    private static string TrimSecretParameter(string commandLine)
    {
        try
        {
            // The search ignores case through ToLower, while the cut below is made on the original
            // string at the same index.
            if (commandLine.ToLower().Contains(ClientConstants.UrlSchemaCmdSecret))
            {
                string[] tmp = commandLine.ToLower().Split(new string[] { ClientConstants.UrlSchemaCmdSecret }, StringSplitOptions.None);
                // skip is the index just past the first 5 characters that follow the text before
                // the secret marker. For example, with 12 characters before the marker, the first
                // 17 characters are kept and "***" is appended.
                int skip = tmp[0].Length + 5;

                if (commandLine.Length >= skip)
                {
                    string sub = commandLine.Substring(0, skip);

                    sub += "***";

                    // After the kept part, everything up to the first space is dropped and the
                    // remainder is appended. With no space, nothing follows the mask.
                    string rest = commandLine.Substring(skip).Trim();
                    int ind = rest.IndexOf(' ');
                    if (ind != -1)
                    {
                        rest = rest.Substring(ind + 1);
                        sub += rest;
                    }
                    commandLine = sub;
                }
            }
        }
        catch (Exception ex)
        {
            // On failure the command line is returned unchanged.
            Logger.Error("Trim password from commandline failed.", ex);
        }
        return commandLine;
    }

    #endregion helper

    public static void Start(string[] args)
    {
        // Registered first, so the exit message is logged however the run ends.
        Application.ThreadExit += new EventHandler(ApplicationThreadExit);

        try
        {
            // Logging is configured here, before the first Logger.Info call below.
            LicenseSetup.ConfigureLogging("start_gui");

            var sbApplicationStart = new StringBuilder();

            sbApplicationStart.Append(Environment.NewLine);
            sbApplicationStart.Append("gui version: ");
            sbApplicationStart.Append(ClientConstants.ProductVersionBuild);
            sbApplicationStart.Append(" git hash: ");
            sbApplicationStart.Append(ClientConstants.GitHash);
            sbApplicationStart.Append(" gui build date: ");
            sbApplicationStart.Append(Environment.NewLine);

            // host & OS information
            sbApplicationStart.Append("OS version: ");
            sbApplicationStart.Append(Environment.OSVersion.VersionString);
            sbApplicationStart.Append(" git hash: ");
            sbApplicationStart.Append(Environment.OSVersion.Platform);
            sbApplicationStart.Append(" gui build date: ");
            sbApplicationStart.Append(Environment.NewLine);

            // user information
            sbApplicationStart.Append("User: ");
            sbApplicationStart.Append(Environment.UserDomainName);
            sbApplicationStart.Append("\\");
            sbApplicationStart.Append(Environment.UserName);
            sbApplicationStart.Append(Environment.NewLine);

            // machine information
            sbApplicationStart.Append("Machine: ");
            sbApplicationStart.Append(Environment.MachineName);
            sbApplicationStart.Append(Environment.NewLine);

            // challenge
            sbApplicationStart.Append("Challenge: ");
            // The challenge built from the machine name is written to the log.
            sbApplicationStart.Append(LicChallenge.CreateChallenge(Environment.MachineName));
            sbApplicationStart.Append(Environment.NewLine);

            sbApplicationStart.Append("Arguments: ");
            // The command line goes through TrimSecretParameter so that the secret parameter is
            // masked in the log.
            sbApplicationStart.Append(TrimSecretParameter(Environment.CommandLine));

            Logger.Info(sbApplicationStart.ToString());

            // Both calls must come before any window is created, which is why they precede the
            // license dialogs and the main form.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            LicenseSetup.EnsureUserHomeDirectory();
            LicenseSetup.Initialize(args);

            // This block runs only when the setting is false. It ends every other significant.exe
            // process except this one and those whose command line contains "cli".
            if (!AppConfiguration.GlobalConfig.GetSettings().GetAllowMultipleTasks().Value_AsBool)
            {
                // The id of the current process is used to leave this instance out of the kill
                // list.
                int myId = Process.GetCurrentProcess().Id;
                Logger.Info("Searching other Processes...");
                List<int> harakiriList = new List<int>();
                try
                {
                    string query = "SELECT * FROM Win32_Process WHERE Name = 'significant.exe'";
                    var searcher = new ManagementObjectSearcher(query);
                    var processList = searcher.Get();

                    foreach (var process in processList)
                    {
                        // An exception here, for example from a missing CommandLine value, ends
                        // the search. The ids collected so far stay in the list and are still
                        // killed below.
                        var command = process["CommandLine"].ToString();
                        var id = int.Parse(process["ProcessId"].ToString(), CultureInfo.InvariantCulture);
                        if (id == myId)
                        {
                            continue;
                        }
                        // This is a plain, case-sensitive substring test on the whole command
                        // line.
                        if (command.Contains("cli"))
                        {
                            continue;
                        }
                        Logger.InfoFormat("Found other Process {0} {1}", id, command);
                        harakiriList.Add(id);
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error("Searching other Processes failed", ex);
                }
                if (harakiriList.Count > 1)
                {
                    Logger.Info("Killing " + (harakiriList.Count - 1) + " Processes...");
                }
                foreach (var killId in harakiriList)
                {
                    try
                    {
                        // Each kill is tried on its own, so a process that has already exited only
                        // logs an error and the loop goes on.
                        var processToKill = Process.GetProcessById(killId);
                        processToKill.Kill();
                    }
                    catch (Exception ex)
                    {
                        Logger.Error("killing other Processes failed", ex);
                    }
                }
            }

            // CheckLicense fills the request before ConfigureLicenses reads it and before
            // MainForm2 receives it.
            PendingRequest license = new PendingRequest();
            CheckLicense(license);

            // Only a Trial result passes true. Licensed and Unlicensed both pass false.
            LicenseSetup.ConfigureLicenses(license.GetDataItem() == ActivationResult.Trial);

            // retrieve filename from arguments
            string arg = GetFilePath(args);

            Logger.Info("Filename from command line: "
                        + (string.IsNullOrEmpty(arg) ? "<null>" : arg));

            // Application.Run blocks until the main form closes.
            Application.Run(new MainForm2(license, arg, args));
        }
        catch (Exception ex)
        {
            Logger.Error("Initializing Program failed", ex);

            // Exceptions inside CheckLicense are caught there. This catch therefore sees the other
            // startup errors, such as an invalid Base64 path.
            MessageBox.Show("Initialization failed.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);

            Application.Exit();
        }
    }
}
