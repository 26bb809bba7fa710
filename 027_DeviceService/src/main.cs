/*
 * Process entry point that chooses a run mode from command-line switches and, in the default tray
 * mode, reads the endpoint setting, claims the single-instance lock, builds the main form and runs
 * its message loop. Startup fills two pieces of static state, the component mode and the main
 * form, which later code reads through GetCurrentMode and GetMainForm. Main registers system-event
 * and unhandled-exception handlers, waits for an optional delay, and only then configures logging.
 * Startup failures travel up as StartupException or LaunchException, so Main can log them and
 * possibly show them. Any unhandled exception, and any activation of the main form, restarts the
 * process through RestartApplication, which starts a new copy and kills the current one.
 */
using log4net;
using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using quateza.Sdk.Biometric.Signature.Devices;
using quateza.Sdk.Biometric.Signature.Types;
using quateza.Sdk.Biometric.Signature.Types.Device;

internal static partial class Program
{
    /// <summary>
    /// Local is the default. ClientComponents is chosen when field 0 of the endpoint setting
    /// matches one keyword, and ServerComponents when it matches either of two other keywords.
    /// ClientComponents leads to an EventForwarder main form, and every other mode leads to a
    /// HostingForm.
    /// </summary>
    public enum ComponentMode
    {
        Local,
        ServerComponents,
        ClientComponents
    }

    /// <summary>
    /// Changed only through SetComponentOperationMode, which is called from Main and during
    /// tray-mode startup.
    /// </summary>
    private static ComponentMode _operationMode = ComponentMode.Local;
    /// <summary>
    /// Null until RunAsTrayIconApplication sets it. CloseSession dereferences it, and its catch
    /// block absorbs the failure when it is still null.
    /// </summary>
    private static TrayHostForm _mainForm;

    private static readonly ILog _logger = LogManager.GetLogger(StringResolver.Resolve(-135354050));
    /// <summary>
    /// Receives messages forwarded from the SDK's LogEvent, logged at Debug level by
    /// SdkLogging_LogEvent.
    /// </summary>
    private static readonly ILog _loggerSdk = LogManager.GetLogger(StringResolver.Resolve(-135354064));

    public static ComponentMode GetCurrentMode()
    {
        return _operationMode;
    }

    private static void SetComponentOperationMode(ComponentMode componentOperationMode)
    {
        _operationMode = componentOperationMode;
    }

    public static TrayHostForm GetMainForm()
    {
        return _mainForm;
    }

    private static void SetMainForm(TrayHostForm mainForm)
    {
        _mainForm = mainForm;
    }

    /// <summary>
    /// The main entry point for the service
    /// </summary>
    [STAThread]
    static void Main()
    {
        try
        {
            SetComponentOperationMode(ComponentMode.Local);
            SystemEvents.DisplaySettingsChanged += SystemEvents_DisplaySettingsChanged;
            SystemEvents.PowerModeChanged += SystemEvents_PowerModeChanged;
            SystemEvents.SessionSwitch += SystemEvents_SessionSwitch;
            SystemEvents.SessionEnding += SystemEvents_SessionEnding;
            SystemEvents.SessionEnded += SystemEvents_SessionEnded;
            // Registered early so that failures on the UI thread or outside Main's catch blocks
            // lead to a restart. In legacy mode Main rethrows, so that exception escapes Main and
            // reaches CurrentDomain_UnhandledException.
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
            Application.ThreadException += Application_ThreadException;
            // The startup delay runs before InitLogger, so log4net is not yet configured while
            // Start waits.
            Start();
            InitLogger();

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // The switches are checked in a fixed priority, and the first match wins. The
            // executable path and letter case are ignored in the check, and when no switch matches
            // the tray-icon mode runs.
            if (IsCommandLineArgumentPresent(StringResolver.Resolve(-135354112)))
            {
                RunAsNormalApplication();
            }
            else if (IsCommandLineArgumentPresent(StringResolver.Resolve(-135354096)))
            {
                RunAsNtService();
            }
            else if (IsCommandLineArgumentPresent(StringResolver.Resolve(-135352580)))
            {
                RunAsInteractiveServer();
            }
            else
            {
                RunAsTrayIconApplication();
            }
        }
        catch (StartupException sre)
        {
            // The flag comes from the stopAfterThisMoment argument of EnsureLicensed. A
            // recoverable exception is logged as Info and any other as Error, and neither is shown
            // to the user.
            if (sre.IsRecoverable())
            {
                _logger.Info(StringResolver.Resolve(-135352630) + sre.Message, sre);
            }
            else
            {
                _logger.Error(StringResolver.Resolve(-135352622) + sre.Message, sre);
            }
        }
        catch (LaunchException aer)
        {
            _logger.Error(StringResolver.Resolve(-135352694) + aer.Message, aer);
            // The error is shown unless the printer setting is enabled and the message contains a
            // specific marker text. In legacy mode it is rethrown instead of shown.
            if (!AppSettings.IsPrinterEnabled() || !aer.Message.Contains(StringResolver.Resolve(-135352684)))
            {
                if (AppSettings.IsLegacyModeEnabled())
                {
                    throw;
                }
                MessageBox.Show(string.Format(StringResolver.Resolve(-135352760), Environment.NewLine, aer));
            }
        }
        catch (Exception ex)
        {
            // Handled the same way as LaunchException, but with a generic log text.
            _logger.Error(StringResolver.Resolve(-135352790), ex);
            if (!AppSettings.IsPrinterEnabled() || !ex.Message.Contains(StringResolver.Resolve(-135352684)))
            {
                if (AppSettings.IsLegacyModeEnabled())
                {
                    throw;
                }
                MessageBox.Show(string.Format(StringResolver.Resolve(-135352760), Environment.NewLine, ex));
            }
        }
    }

    /// <summary>
    /// Only checks the single-instance lock and throws when another instance holds it. Unlike
    /// ConnectToAndConfigureEncryptionServer, it never ends other instances. The flag only decides
    /// how Main logs the failure.
    /// </summary>
    public static void EnsureLicensed(bool stopAfterThisMoment)
    {
        if (!SingleInstanceGuard.TryAcquireLock())
        {
            throw new StartupException(StringResolver.Resolve(-135352819), stopAfterThisMoment);
        }
    }

    /// <summary>Runs this instance as an normal application only, without starting a (web) socket.</summary>
    private static void RunAsNormalApplication()
    {
        _logger.Info(StringResolver.Resolve(-135352349));

        // Each value is the argument that follows its switch, or null when the switch is missing.
        // The keystore password arrives encrypted and is decrypted with DecryptSec2Password, whose
        // counterpart EncryptSec2Password is used in StartSecureProcess.
        ParseCommandLineArgument(StringResolver.Resolve(-135352372), out var sSubject);
        ParseCommandLineArgument(StringResolver.Resolve(-135352353), out var sUrl);
        ParseCommandLineArgument(StringResolver.Resolve(-135352402), out var sKeystorePassword);
        _logger.Info(StringResolver.Resolve(-135352387) + sUrl + StringResolver.Resolve(-135341464));
        var fShowPreview = IsCommandLineArgumentPresent(StringResolver.Resolve(-135352435));

        var frmTest = new PdfPrintForm(sSubject, sUrl, quateza.Sdk.Crypto.Utilities.SymmetricStringEncryption.DecryptSec2Password(sKeystorePassword), fShowPreview);
        // Blocks until the form closes, and then Main returns.
        Application.Run(frmTest);
    }

    /// <returns>Port number to use for webservice tasks.</returns>
    private static int GetPortNumberFromCommandLine()
    {
        // The port is read from the endpoint setting, not from the process arguments. The setting
        // must split into exactly three fields, and the trimmed third field is the port; for
        // example, a third field of " 8443 " gives 8443. Any failure, including a non-integer
        // field, is wrapped with the whole setting text.
        var sCmdLine = AppSettings.GetEndpointUrl();
        int nPortNo;
        try
        {
            var arrsCmdLineArgs = sCmdLine.Split(new[] { StringResolver.Resolve(-135337900) }, StringSplitOptions.None);
            if (arrsCmdLineArgs.Length != 3)
            {
                throw new ApplicationException(StringResolver.Resolve(-135352422));
            }

            nPortNo = System.Xml.XmlConvert.ToInt32(arrsCmdLineArgs[2].Trim());
            _logger.Info(string.Format(StringResolver.Resolve(-135352488), nPortNo));
        }
        catch (Exception ex)
        {
            // One of the operations above failed, so there is something wrong in the parameters.
            throw new ApplicationException(StringResolver.Resolve(-135352524) + sCmdLine + StringResolver.Resolve(-135337146), ex);
        }
        return nPortNo;
    }

    /// <summary>Reports the exit code for the configured port and removes the test certificates.</summary>
    private static void RunAsInteractiveServer()
    {
        _logger.Info(StringResolver.Resolve(-135352551));
        // Exceptions here are not caught locally and end in Main's generic handler.
        var nPortNo = GetPortNumberFromCommandLine();
        CertificateTools.ReportExitCode(sMessage => _logger.Info(sMessage), nPortNo);
        CertificateTools.RemoveTestCertificates(sMessage => _logger.Info(sMessage));
    }

    /// <summary>Reports the exit code for the configured port, removes the test certificates and installs and uninstalls the stored certificate.</summary>
    private static void RunAsNtService()
    {
        _logger.Info(StringResolver.Resolve(-135353120));
        var nPortNo = GetPortNumberFromCommandLine();
        CertificateTools.ReportExitCode(sMessage => _logger.Info(sMessage), nPortNo);
        CertificateTools.RemoveTestCertificates(sMessage => _logger.Info(sMessage));
        // The certificate bytes are read from the path in AppSettings.StateFolder. A missing file
        // throws before any certificate work begins.
        var certificateData = File.ReadAllBytes(AppSettings.StateFolder);
        CertificateTools.InstallCertificate(sMessage => _logger.Info(sMessage), nPortNo, certificateData, string.Empty);
        CertificateTools.UninstallCertificate(sMessage => _logger.Info(sMessage), nPortNo, certificateData, string.Empty);
    }

    /// <summary>Runs the tray icon.</summary>
    private static void RunAsTrayIconApplication()
    {
        _logger.Info(StringResolver.Resolve(-135353143));

        // Field 0 of the setting selects the mode, and fields 1 and 2 must be integers used as
        // ports in the two formatted URLs. The field count is not checked here, so a short setting
        // raises an index error, which the generic catch wraps.
        var sCmdLine = AppSettings.GetEndpointUrl();

        string sSubject = string.Empty;
        string sWsUrl = string.Empty,
            sCfg = string.Empty;
        try
        {
            var arrsCmdLineArgs = sCmdLine.Split(new[] { StringResolver.Resolve(-135337900) }, StringSplitOptions.None);

            // Client mode only claims the lock, ending duplicates if needed. The URLs and the
            // subject stay empty, and an EventForwarder becomes the main form.
            if (arrsCmdLineArgs[0].Trim().Equals(StringResolver.Resolve(-135353131), StringComparison.InvariantCultureIgnoreCase))     // CLIENT COMPONENTS
            {
                _logger.Info(StringResolver.Resolve(-135353156));
                SetComponentOperationMode(ComponentMode.ClientComponents);
                ConnectToAndConfigureEncryptionServer();
            }
            else if (arrsCmdLineArgs[0].Trim().Equals(StringResolver.Resolve(-135353196), StringComparison.InvariantCultureIgnoreCase))    // SERVER COMPONENT
            {
                // This branch leaves the mode at Local, so a HostingForm is still used. The
                // remembered name is the one written to the same user environment variable at the
                // end of a previous start.
                var sCurrentConfigFile = Environment.GetEnvironmentVariable(StringResolver.Resolve(-135353240), EnvironmentVariableTarget.User);
                _logger.Info(StringResolver.Resolve(-135353270) + sCurrentConfigFile);
                if (ParseCommandLineArgument(StringResolver.Resolve(-135353309), out sSubject))    // Optional name of configuration to load/create
                {
                    _logger.Info(StringResolver.Resolve(-135353294) + sSubject + StringResolver.Resolve(-135337146));
                    // When the name starts with the resolved prefix, compared case-insensitively,
                    // the first 19 characters are removed.
                    if (sSubject.ToLower(CultureInfo.InvariantCulture).StartsWith(StringResolver.Resolve(-135352858).ToLower(CultureInfo.InvariantCulture)))
                    {
                        sSubject = sSubject.Substring(19);
                    }

                    // With the same name as the last run, the lock is only checked, and a running
                    // instance makes this one stop with an Info log. With a different name,
                    // duplicate instances are ended and this one takes over.
                    if (sSubject.Equals(sCurrentConfigFile, StringComparison.InvariantCultureIgnoreCase))
                    {
                        _logger.Info(StringResolver.Resolve(-135352884) + sSubject + StringResolver.Resolve(-135337146));
                        EnsureLicensed(true);
                    }
                    else
                    {
                        _logger.Info(StringResolver.Resolve(-135352908) + sSubject + StringResolver.Resolve(-135337146));
                        ConnectToAndConfigureEncryptionServer();
                    }

                    sWsUrl = string.Format(StringResolver.Resolve(-135352968), System.Xml.XmlConvert.ToInt32(arrsCmdLineArgs[1].Trim()), sSubject);
                    sCfg = string.Format(StringResolver.Resolve(-135352997), System.Xml.XmlConvert.ToInt32(arrsCmdLineArgs[2].Trim()), sSubject);
                }
                else
                {
                    // With no name given, a remembered name leads to ending duplicates, and
                    // otherwise the lock is only checked and a failure is logged as an Error. The
                    // remembered name is then cleared, and both URLs are built without a name.
                    _logger.Info(StringResolver.Resolve(-135353029));
                    if (!String.IsNullOrEmpty(sCurrentConfigFile))
                    {
                        ConnectToAndConfigureEncryptionServer();
                    }
                    else
                    {
                        EnsureLicensed(false);
                    }
                    EnvironmentVariables.SetVariable(StringResolver.Resolve(-135353240), String.Empty, EnvironmentVariableTarget.User, true);
                    sWsUrl = string.Format(StringResolver.Resolve(-135355665), System.Xml.XmlConvert.ToInt32(arrsCmdLineArgs[1].Trim()));
                    sCfg = string.Format(StringResolver.Resolve(-135355662), System.Xml.XmlConvert.ToInt32(arrsCmdLineArgs[2].Trim()));
                }
            }
            else if (arrsCmdLineArgs[0].Trim().Equals(StringResolver.Resolve(-135344586), StringComparison.InvariantCultureIgnoreCase) ||
                arrsCmdLineArgs[0].Trim().Equals(StringResolver.Resolve(-135344612), StringComparison.InvariantCultureIgnoreCase))
            {
                var sCurrentConfigFile = Environment.GetEnvironmentVariable(StringResolver.Resolve(-135353240), EnvironmentVariableTarget.User);
                _logger.Info(StringResolver.Resolve(-135355690) + sCurrentConfigFile);

                // These two keywords are the only ones that set ServerComponents.
                SetComponentOperationMode(ComponentMode.ServerComponents);

                if (ParseCommandLineArgument(StringResolver.Resolve(-135353309), out sSubject))    // Optional name of configuration to load/create
                {
                    _logger.Info(StringResolver.Resolve(-135355774) + sSubject + StringResolver.Resolve(-135337146));
                    if (sSubject.ToLower(CultureInfo.InvariantCulture).StartsWith(StringResolver.Resolve(-135352858).ToLower(CultureInfo.InvariantCulture)))
                    {
                        sSubject = sSubject.Substring(19);
                    }

                    if (sSubject.Equals(sCurrentConfigFile, StringComparison.InvariantCultureIgnoreCase))
                    {
                        _logger.Info(StringResolver.Resolve(-135352884) + sSubject + StringResolver.Resolve(-135337146));
                        EnsureLicensed(true);
                    }
                    else
                    {
                        _logger.Info(StringResolver.Resolve(-135352908) + sSubject + StringResolver.Resolve(-135337146));
                        ConnectToAndConfigureEncryptionServer();
                    }
                }
                else if (!string.IsNullOrWhiteSpace(sCurrentConfigFile))
                {
                    sSubject = sCurrentConfigFile;
                    _logger.Info(StringResolver.Resolve(-135355827) + sSubject + StringResolver.Resolve(-135337146));
                    EnsureLicensed(true);
                }
                else
                {
                    sSubject = Guid.NewGuid().ToString();
                    _logger.Info(StringResolver.Resolve(-135355860) + sSubject + StringResolver.Resolve(-135337146));
                    EnsureLicensed(true);
                }

                sWsUrl = string.Format(StringResolver.Resolve(-135352968), System.Xml.XmlConvert.ToInt32(arrsCmdLineArgs[1].Trim()), sSubject);
                sCfg = string.Format(StringResolver.Resolve(-135352997), System.Xml.XmlConvert.ToInt32(arrsCmdLineArgs[2].Trim()), sSubject);
            }
            else
            {
                // An unknown keyword fails here and is wrapped again by the generic catch below.
                throw new ApplicationException(StringResolver.Resolve(-135352524) + sCmdLine + StringResolver.Resolve(-135337146));
            }
        }
        catch (StartupException)
        {
            // Both startup exception types pass through unchanged so Main can apply its specific
            // handling. Everything else is wrapped in an ApplicationException.
            throw;
        }
        catch (LaunchException)
        {
            throw;
        }
        catch (Exception ex)
        {
            throw new ApplicationException(StringResolver.Resolve(-135355851) + ex.Message + StringResolver.Resolve(-135337146), ex);
        }

        // Tests the untrimmed setting string, unlike the mode checks above, which trim field 0.
        if (sCmdLine.StartsWith(StringResolver.Resolve(-135344586), StringComparison.InvariantCultureIgnoreCase))
        {
            ProcessLauncher.StartPrimary();
        }
        else if (sCmdLine.StartsWith(StringResolver.Resolve(-135344612), StringComparison.InvariantCultureIgnoreCase))
        {
            ProcessLauncher.StartSecondary();
        }

        if (AppSettings.IsAutoUpdateEnabled())
        {
            // Runs on its own foreground thread, and SyncCustomAtrMappings catches everything, so
            // its failures only produce warnings.
            new System.Threading.Thread(SyncCustomAtrMappings).Start();
        }

        SignatureDeviceManager.Initialize();

        if (GetCurrentMode() == ComponentMode.ClientComponents)
        {
            SetMainForm(new EventForwarder());
        }
        else
        {
            SetMainForm(new HostingForm(sWsUrl, sCfg));
            Microsoft.AspNet.SignalR.GlobalHost.Configuration.MaxIncomingWebSocketMessageSize = int.MaxValue; // remove limit
            _logger.Info(StringResolver.Resolve(-135355881) + sWsUrl + StringResolver.Resolve(-135337146));
            _logger.Info(StringResolver.Resolve(-135355399) + sCfg + StringResolver.Resolve(-135337146));

            // Store the current configuration name for the next start
            if (!String.IsNullOrWhiteSpace(sSubject) && !sSubject.Equals(StringResolver.Resolve(-135355432), StringComparison.InvariantCultureIgnoreCase) && !sSubject.Equals(StringResolver.Resolve(-135355473), StringComparison.InvariantCultureIgnoreCase))
            {
                // Remembered for the next start unless it is empty, null or one of two reserved
                // names. On the server-component path without a name, sSubject stays null, so the
                // variable remains cleared.
                EnvironmentVariables.SetVariable(StringResolver.Resolve(-135353240), sSubject, EnvironmentVariableTarget.User, true);
            }
        }

        // Any activation of the form restarts the process through mainForm_OnHide. The form is
        // hidden before the message loop starts.
        GetMainForm().AddActivatedHandler(mainForm_OnHide);
        GetMainForm().HideWindow();

        Application.Run(GetMainForm());
        // An Abort result after the loop ends becomes a LaunchException naming both URLs, which
        // Main logs and may show.
        if (GetMainForm().DialogResult == DialogResult.Abort)
        {
            throw new LaunchException(StringResolver.Resolve(-135333945) + sWsUrl + StringResolver.Resolve(-135355457) + sCfg + StringResolver.Resolve(-135337146));
        }
    }

    /// <summary>Makes sure that this is the only running instance, ending duplicate instances if necessary.</summary>
    private static void ConnectToAndConfigureEncryptionServer()
    {
        // If the lock is held, duplicate instances are ended, the method waits 500 ms for them to
        // exit and tries exactly once more. A second failure, or any exception from the guard,
        // becomes a LaunchException.
        try
        {
            if (!SingleInstanceGuard.TryAcquireLock())
            {
                SingleInstanceGuard.KillDuplicateInstances();
                Thread.Sleep(500);
                if (!SingleInstanceGuard.TryAcquireLock())
                {
                    throw new ApplicationException(StringResolver.Resolve(-135355471));
                }
            }
        }
        catch (Exception ex)
        {
            throw new LaunchException(StringResolver.Resolve(-135355536), ex);
        }
    }

    private static void mainForm_OnHide(object sender, EventArgs e)
    {
        // Restarts on every activation of the main form, whatever the sender.
        RestartApplication(StringResolver.Resolve(-135355610));
    }

    /// <summary>Hides the tray icon of the main form.</summary>
    public static void CloseSession()
    {
        try
        {
            // A null main form or a failure in the form is only logged.
            GetMainForm().HideTrayIcon();
        }
        catch (Exception ex)
        {
            _logger.Error(StringResolver.Resolve(-135355598), ex);
        }
    }

    /// <summary>Restarts the application by starting a new process and ending the current one.</summary>
    public static void RestartApplication(string sReason)
    {
        try
        {
            // The tray icon is hidden first because Kill ends the process without a normal
            // shutdown. If Process.Start fails, the current process keeps running and the error is
            // only logged.
            CloseSession();
            _logger.Info(StringResolver.Resolve(-135355629) + sReason);
            Process.Start(new ProcessStartInfo(AppSettings.ExecutablePath, StringResolver.Resolve(-135356165))); // restart service!
            Process.GetCurrentProcess().Kill();
        }
        catch (Exception cex)
        {
            _logger.Error(StringResolver.Resolve(-135356215), cex);
        }
    }

    /// <summary>Starts a new instance of the application with the given values on its command line.</summary>
    public static void StartSecureProcess(string sDeviceId, string sEncryptionConfigFilePath, string sKey)
    {
        try
        {
            // The key is encrypted with EncryptSec2Password before it goes on the new process's
            // command line. Start failures are wrapped in an ApplicationException for the caller.
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(
              AppSettings.ExecutablePath,
              StringResolver.Resolve(-135356207) + sDeviceId + StringResolver.Resolve(-135356277) + sEncryptionConfigFilePath + StringResolver.Resolve(-135356266) +
              quateza.Sdk.Crypto.Utilities.SymmetricStringEncryption.EncryptSec2Password(sKey) + StringResolver.Resolve(-135356319)));
        }
        catch (Exception ex)
        {
            throw new ApplicationException(StringResolver.Resolve(-135356295), ex);
        }
    }

    /// <summary>Initializes the logger and sets up all config files.</summary>
    private static void InitLogger()
    {
        // The process id is set as a global log4net property before configuration, so log layouts
        // can use it. ConfigureAndWatch then reloads the configuration whenever that file changes.
        GlobalContext.Properties[StringResolver.Resolve(-135356328)] = Process.GetCurrentProcess().Id;
        log4net.Config.XmlConfigurator.ConfigureAndWatch(new FileInfo(AppSettings.CacheFolder));
        quateza.Sdk.SdkLogging.LogEvent += SdkLogging_LogEvent;
        _logger.Info(string.Format(StringResolver.Resolve(-135356370), AppSettings.ProductTitle, AppSettings.AssemblyVersion, AppSettings.AssemblyDescription,
                                   AppSettings.SdkVersion, 22));
        _logger.Info(StringResolver.Resolve(-135355928) + AppSettings.OsDescription + StringResolver.Resolve(-135355905) + AppSettings.CurrentUserName);
        try
        {
            // Kept in a try block, so a configuration that fails to load only logs an error and
            // startup continues.
            _logger.Info(StringResolver.Resolve(-135355919) + AppSettings.ConfigFilePath);
            _logger.InfoFormat(StringResolver.Resolve(-135355939), Environment.NewLine, AppSettings.LoadConfigDocument().OuterXml);
        }
        catch (Exception ex)
        {
            _logger.Error(StringResolver.Resolve(-135355991), ex);
        }
    }

    /// <summary>Handles the LogEvent event of the Sdk control.
    /// This is an event that can be used to forward internal logging messages to the application's log, if necessary.</summary>
    private static void SdkLogging_LogEvent(string sMessage, Exception ex)
    {
        _loggerSdk.Debug(sMessage, ex);
    }

    /// <summary>Waits for the startup delay given on the command line, if any.</summary>
    private static void Start()
    {
        // The value is a delay in milliseconds; for example, 3000 waits three seconds. A missing
        // switch, a non-integer value, zero or a negative value means no wait.
        if (!ParseCommandLineArgument(StringResolver.Resolve(-135356029), out var sDelay))
        {
            return;
        }

        // Try to convert to integer
        if (!int.TryParse(sDelay, NumberStyles.Integer, CultureInfo.InvariantCulture, out var nDelay))
        {
            return;
        }

        if (nDelay > 0)
        {
            Thread.Sleep(nDelay);
        }
    }

    /// <summary>Replaces the custom ATR mappings of the card service with the configured ones.</summary>
    private static void SyncCustomAtrMappings()
    {
        try
        {
            // All custom mappings are cleared first, and then each configured pair is added. A
            // pair that fails is logged and skipped. If the service wrapper cannot be reached, the
            // whole sync only logs a warning.
            quateza.Sdk.Fcx.QuatevioFcxServiceWrapper.Instance.ClearAllCustomAtrMappings();
            foreach (var mapping in AppSettings.ReadSettingsDictionary())
            {
                try
                {
                    quateza.Sdk.Fcx.QuatevioFcxServiceWrapper.Instance.AddCustomAtrMapping(mapping.Key, mapping.Value);
                }
                catch (Exception ex)
                {
                    _logger.Warn(StringResolver.Resolve(-135353969) + mapping.Key + StringResolver.Resolve(-135337146), ex);
                }
            }
        }
        catch (FileNotFoundException fnfex)
        {
            _logger.Warn(StringResolver.Resolve(-135343217), fnfex);
        }
        catch (COMException comex)
        {
            _logger.Warn(StringResolver.Resolve(-135343217), comex);
        }
        catch (Exception ex)
        {
            _logger.Warn(StringResolver.Resolve(-135353994) + ex.Message, ex);
        }
    }
    #region tools

    /// <summary>Check if a specific command line argument is present.</summary>
    /// <param name="sParameter">Name of command line parameter to check for (exactly).</param>
    /// <returns>True if the given parameter name is set on the command line (upper/lower case comparison being not relevant)</returns>
    private static bool IsCommandLineArgumentPresent(string sParameter)
    {
        // An index greater than 0 excludes element 0, which GetCommandLineArgs fills with the
        // executable path. Matching is exact but case-insensitive.
        return Array.FindIndex(Environment.GetCommandLineArgs(), 0, sArg => sArg.Equals(sParameter, StringComparison.InvariantCultureIgnoreCase)) > 0;
    }

    /// <summary>Parses the command line argument.</summary>
    /// <param name="sParameter">Name of command line parameter that should be parsed from the set of all available parameters.</param>
    /// <param name="parsedValue">Output value for the value of the parameter that was requested.</param>
    /// <returns>True if a parameter could be parsed from the command line. False else.</returns>
    private static bool ParseCommandLineArgument(string sParameter, out string parsedValue)
    {
        parsedValue = null;

        var sArgs = Environment.GetCommandLineArgs();
        // Only the first occurrence counts, and its value is the next argument; for example, [exe,
        // S, V] gives index 1 and value V. A switch in the last position yields false with a null
        // value.
        var nArgIndex = Array.FindIndex(sArgs, 0, sArg => sArg.Equals(sParameter, StringComparison.InvariantCultureIgnoreCase));
        if (nArgIndex > 0 && sArgs.Length > nArgIndex + 1)
        {
            parsedValue = sArgs[nArgIndex + 1];
            return true;
        }
        return false;
    }

    private static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
    {
        // Logs the UI-thread exception and restarts, using the same text as the restart reason.
        _logger.Error(StringResolver.Resolve(-135356012), e.Exception);
        RestartApplication(StringResolver.Resolve(-135356012));
    }

    private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
    {
        // ExceptionObject becomes null here when it is not an Exception, and the restart still
        // follows.
        _logger.Error(StringResolver.Resolve(-135356046), e.ExceptionObject as Exception);
        RestartApplication(StringResolver.Resolve(-135356046));
    }

    private static void SystemEvents_SessionEnding(object sender, SessionEndingEventArgs e)
    {
        // The session and power handlers below only log, and none of them changes state.
        _logger.Info(StringResolver.Resolve(-135356115));
    }

    private static void SystemEvents_SessionEnded(object sender, SessionEndedEventArgs e)
    {
        _logger.Info(StringResolver.Resolve(-135356103));
    }

    private static void SystemEvents_PowerModeChanged(object sender, PowerModeChangedEventArgs e)
    {
        _logger.InfoFormat(StringResolver.Resolve(-135354747), e.Mode);
    }

    private static void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
    {
        _logger.Info(StringResolver.Resolve(-135354760));
    }
    #endregion

    /// <summary>
    /// Carries a recoverable flag that Main reads to log the failure as Info or as Error.
    /// </summary>
    private sealed class StartupException : ApplicationException
    {
        private bool _isRecoverable;

        public StartupException(string message, bool isRecoverable) : base(message)
        {
            SetRecoverable(isRecoverable);
        }

        public bool IsRecoverable()
        {
            return _isRecoverable;
        }

        private void SetRecoverable(bool isRecoverable)
        {
            _isRecoverable = isRecoverable;
        }
    }

    /// <summary>
    /// Signals a failure to start or take over. Main logs it as an error and either shows it or, in
    /// legacy mode, rethrows it.
    /// </summary>
    private sealed class LaunchException : ApplicationException
    {
        public LaunchException(string message) : base(message)
        {
        }

        public LaunchException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}

/// <summary>
/// Device that reports itself as a screen device with the same fixed 800 by 480 size. Unlike
/// SimulatedDevice, its signing hooks keep the base behavior, and its display and confirmation
/// overrides do nothing.
/// </summary>
public sealed class ScreenDevice : SignatureDeviceBase
{
    public ScreenDevice(string deviceName, bool throwOnInconsistent, DeviceControl deviceControl, bool useTransparent)
        : base(deviceName, throwOnInconsistent, deviceControl, new Size(800, 480), true)
    {
    }

    public override bool IsScreenDevice => true;

    protected override void DoPerformShowInformation(Image image) { }

    protected override void DoPerformStartWaitingForConfirmation(Image image, uint noUserInteractionTimeout, DeviceInformation deviceInformation) { }

    protected override Rectangle DoMapClickableAreaToDeviceCoordinates(DeviceInformation deviceInformation, ClickableArea area)
    {
        // Passes the clickable area through unchanged, or returns an empty rectangle when the area
        // is null.
        return area?.Area ?? Rectangle.Empty;
    }
}
