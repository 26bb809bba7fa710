/*
 * Prepares the client at startup: it registers the SDK license and logs the biometric encryption
 * certificate, sets up log4net, creates the user home directory, and loads configuration, language
 * and stamp folders. Initialize calls LoadConfiguration, which may take a global configuration
 * file from the command line through GetConfigPathArgument and then writes the command line
 * switches into AppConfiguration.GlobalConfig through ApplyCommandLineOptions. The later steps
 * read that shared GlobalConfig, so the global configuration has to be loaded before the user
 * configuration, the stamp settings and the language are read. Relative paths, both for the
 * logging file and for the configuration argument, are resolved against the directory of the
 * executing assembly.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using log4net;
using log4net.Config;
using quateza.Sdk;
using quateza.Sdk.Licensing.Components;
using quateza.Sdk.Pdf;
using quateza.Sdk.WinFormControls.Dialogs;
using quateza.client.Classes.Utils;

/// <summary>
/// Prepares licenses, logging and configuration when the client starts.
/// </summary>
internal static class LicenseSetup
{
    /// <summary>
    /// One logger is shared by every method in this class, and each message string comes from
    /// StringResolver.
    /// </summary>
    private static readonly ILog Logger = LogManager.GetLogger(StringResolver.GetString(-378139128));

    /// <summary>
    /// Registers the SDK licenses and logs the certificate used to encrypt biometric data.
    /// </summary>
    /// <param name="p_bExtended">true to register the extended license and its encryption certificate.</param>
    public static void ConfigureLicenses(bool p_bExtended)
    {
        X509Certificate2 certificate;
        // Both branches end by reading and logging the certificate, so only the license component
        // and the resource copy depend on the flag.
        if (!p_bExtended)
        {
            SdkLicense.SetLicense(LicensedComponent.standard, StringResolver.GetString(-378139120), StringResolver.GetString(-378139087));
        }
        else
        {
            SdkLicense.SetLicense(LicensedComponent.extended, StringResolver.GetString(-378138926), StringResolver.GetString(-378138893));
            // In the extended case, one SDK resource is read completely and stored under a second
            // resource name before the certificate is fetched.
            using (Stream stream = SdkResources.Get(StringResolver.GetString(-378138964)))
            {
                // The buffer is sized from stream.Length, so the stream must support seeking.
                byte[] arrBytes = new byte[stream.Length];
                stream.Read(arrBytes, 0, arrBytes.Length);
                SdkResources.Replace(StringResolver.GetString(-378140322), arrBytes);
            }
        }

        certificate = SdkResources.GetBiometricDataEncryptionCertificate();
        Logger.InfoFormat(StringResolver.GetString(-378140290), certificate.Thumbprint, certificate.Subject);
    }

    /// <summary>
    /// Configures log4net from the given file, relative to the application directory.
    /// </summary>
    /// <param name="p_sConfigFile">Logging configuration file.</param>
    public static void ConfigureLogging(string p_sConfigFile)
    {
        // PdfNet is initialized first, before any log4net configuration is done.
        ThirdPartyLicenses.InitPdfNet();
        // The process id goes into log4net's GlobalContext before configuration, so it is
        // available to every event logged afterwards.
        GlobalContext.Properties[StringResolver.GetString(-378140379)] = Process.GetCurrentProcess().Id;

        string sConfigPath = p_sConfigFile;
        // If the assembly location cannot be resolved, the catch keeps the name as given, relative
        // to the current directory. Path.Combine returns a rooted second argument unchanged, so an
        // absolute path passes through.
        try
        {
            string sAppDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            sConfigPath = Path.Combine(sAppDir, sConfigPath);
        }
        catch
        {
            // the file name is used as given
        }

        // ConfigureAndWatch also reloads the logging setup whenever the file changes later.
        XmlConfigurator.ConfigureAndWatch(new FileInfo(sConfigPath));
        // Each call adds another handler, so SDK messages are forwarded at Debug level once per
        // call made.
        SdkLogging.LogEvent += (sMessage, ex) => Logger.Debug(sMessage, ex);
    }

    /// <summary>
    /// Creates the user's home directory if it does not exist yet.
    /// </summary>
    public static void EnsureUserHomeDirectory()
    {
        DirectoryInfo dirInfo = new DirectoryInfo(ClientConstants.DirUserhome);
        if (dirInfo.Exists)
            return;

        // A failed creation is logged and rethrown as an ApplicationException that wraps the
        // cause, which stops the caller's startup sequence.
        try
        {
            dirInfo.Create();
            Logger.Info(dirInfo.FullName + StringResolver.GetString(-378140353));
        }
        catch (Exception ex)
        {
            Logger.Error(StringResolver.GetString(-378140210) + dirInfo.FullName);
            throw new ApplicationException(StringResolver.GetString(-378140210) + dirInfo.FullName, ex);
        }
    }

    /// <summary>
    /// Returns the configuration file given on the command line, or null if there is none.
    /// </summary>
    private static string GetConfigPathArgument(string[] p_arrArgs)
    {
        // iIndex follows the position of sArg so that the element after the switch can be read as
        // the path.
        int iIndex = 0;
        foreach (string sArg in p_arrArgs)
        {
            try
            {
                // The match ignores case because the argument is lowercased first, and the path is
                // expected in the next argument.
                if (sArg.ToLower().Equals(StringResolver.GetString(-378140190)))
                {
                    Logger.Info(StringResolver.GetString(-378140176));
                    // If the switch is the last argument, this index is out of range. The catch
                    // then returns null, and loading falls back to the default global
                    // configuration.
                    string sPath = p_arrArgs[iIndex + 1];
                    if (!Path.IsPathRooted(sPath))
                    {
                        string sAppDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                        sPath = Path.Combine(sAppDir, sPath);
                    }
                    Logger.Info(StringResolver.GetString(-378140250) + sPath);
                    return sPath;
                }
            }
            catch (Exception ex)
            {
                Logger.Error(StringResolver.GetString(-378140577), ex);
                return null;
            }
            iIndex++;
        }
        return null;
    }

    /// <summary>
    /// Transfers the command line switches into the global configuration.
    /// </summary>
    private static void ApplyCommandLineOptions(string[] p_arrArgs)
    {
        if (p_arrArgs == null)
            return;

        // Every flag switch stores this same resolved value.
        string sEnabled = StringResolver.GetString(-378117509);
        for (int i = 0; i < p_arrArgs.Length; i++)
        {
            string sArg = p_arrArgs[i].ToLower();
            if (sArg.Equals(StringResolver.GetString(-378140664)))
            {
                AppConfiguration.GlobalConfig.GetStartupSettings().GetFlagOptionA().Value = sEnabled;
            }
            else if (sArg.Equals(StringResolver.GetString(-378140648)))
            {
                // A value is taken only if a next argument exists and it does not start with the
                // resolved prefix. That value is not skipped, so the loop checks it as a switch on
                // the next pass.
                bool bHasValue = p_arrArgs.Length > i + 1 && !p_arrArgs[i + 1].StartsWith(StringResolver.GetString(-378115623));
                if (bHasValue)
                {
                    AppConfiguration.GlobalConfig.GetStartupSettings().GetValueOption().Value = p_arrArgs[i + 1];
                    AppConfiguration.GlobalConfig.GetStartupSettings().GetValueOptionEnabled().Value = sEnabled;
                }
                else
                {
                    Logger.Error(StringResolver.GetString(-378140632));
                }
            }
            else if (sArg.Equals(StringResolver.GetString(-378140542)))
            {
                AppConfiguration.GlobalConfig.GetStartupSettings().GetFlagOptionB().Value = sEnabled;
            }
            else if (sArg.Equals(StringResolver.GetString(-378140505)))
            {
                AppConfiguration.GlobalConfig.GetStartupSettings().GetFlagOptionC().Value = sEnabled;
            }
            else if (sArg.Equals(StringResolver.GetString(-378139834)))
            {
                AppConfiguration.GlobalConfig.GetStartupSettings().GetFlagOptionD().Value = sEnabled;
            }
        }
    }

    /// <summary>
    /// Loads global and user configuration, layouts, tablet settings and the skin.
    /// </summary>
    private static void LoadConfiguration(string[] p_arrArgs)
    {
        // The argument is parsed again at 183, so its log messages appear twice.
        if (GetConfigPathArgument(p_arrArgs) == null)
        {
            AppConfiguration.LoadGlobalConfig();
        }
        else
        {
            try
            {
                string sConfigPath = GetConfigPathArgument(p_arrArgs);
                if (!File.Exists(sConfigPath))
                    throw new FileNotFoundException(StringResolver.GetString(-378139803) + sConfigPath);

                // The path is set before LoadGlobalConfig runs.
                ClientConstants.FileGlobalConfig = sConfigPath;
                AppConfiguration.LoadGlobalConfig();
            }
            catch (Exception ex)
            {
                throw new ApplicationException(StringResolver.GetString(-378139895), ex);
            }
        }

        // The switches are written into the global configuration after it has been loaded.
        ApplyCommandLineOptions(p_arrArgs);
        AppConfiguration.LoadUserConfig();
        AppConfiguration.LoadGlobalLayouts();
        AppConfiguration.LoadUserLayouts();
        AppConfiguration.LoadGlobalTablet();
        SkinDocument.Reload();
    }

    /// <summary>
    /// Loads the configuration and language and prepares the stamp folders.
    /// </summary>
    /// <param name="p_arrArgs">Command line arguments.</param>
    public static void Initialize(string[] p_arrArgs)
    {
        LoadConfiguration(p_arrArgs);
        Translator.Initialize();
        Translator.LoadLanguageConfig();
        // Message boxes follow the right-to-left setting of the current language.
        MessageBoxes.RTL = Translator.GetCurrentLanguage().Rtl;

        // If user stamps are disabled, UserImageFolder is null and no directory is created.
        bool bUserStamps = !AppConfiguration.GlobalConfig.GetStartupSettings().GetDisableUserStamps().Value_AsBool;
        ImagePicker.DefaultImageFolder = ClientConstants.DirGlobalStamp;
        ImagePicker.UserImageFolder = bUserStamps ? ClientConstants.DirUserStamp : null;

        if (!bUserStamps)
            return;

        // Unlike EnsureUserHomeDirectory, a failure here is only logged and startup continues.
        try
        {
            if (!Directory.Exists(ClientConstants.DirUserStamp))
                Directory.CreateDirectory(ClientConstants.DirUserStamp);
        }
        catch (Exception ex)
        {
            Logger.Error(StringResolver.GetString(-378139844), ex);
        }
    }
}
