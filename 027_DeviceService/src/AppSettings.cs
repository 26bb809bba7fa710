/*
 * Computes process-wide paths, version strings and branding images once in a static constructor,
 * then serves translations and settings read from an XML configuration file. The constructor
 * derives its folders from the name of the directory holding the executable. The config, cache,
 * state, localization and image paths sit under a common application-data folder, while profiles
 * sit next to the executable. Getters that read settings call LoadConfigDocument, which rereads
 * and reparses the file on each call, so edits take effect without a restart. The certificate and
 * profile loaders scan folders on disk and skip entries they cannot use.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Xml;
using log4net;
using quateza.Sdk.Biometric.Signature.Devices;
using quateza.Sdk.Utilities;
using quateza.Sdk.Utilities.Xml;

internal static class AppSettings
{
    /// <summary>
    /// Assigned before anything else in the static constructor, so the localization event handlers
    /// and later methods can log through it.
    /// </summary>
    private static readonly ILog Log;
    private static readonly quateza.Sdk.Localization.Localization Localizer;

    public static readonly string ProductTitle;
    public static readonly string AssemblyVersion;
    public static readonly string AssemblyDescription;
    public static readonly DateTime BuildDateTime;
    public static readonly string SdkVersion;
    public static readonly string MachineName;
    public static readonly string ExecutablePath;
    public static readonly string CommonDataFolder;
    public static readonly string ExecutableDirectory;
    public static readonly string ConfigFilePath;
    public static readonly string CacheFolder;
    public static readonly string LocalizationFilePath;
    public static readonly string ProfilesFolder;
    public static readonly string StateFolder;
    public static readonly string OsDescription;
    public static readonly string CurrentUserName;
    
    public static readonly Bitmap BrandBitmap;
    public static readonly Icon AppIcon;
    public static readonly Icon SecondaryIcon;



    /// <summary>
    /// Runs once, before first use of any member. Any exception here, such as a missing image file
    /// or an executable path without a directory, makes the runtime throw
    /// TypeInitializationException on this and every later access to AppSettings.
    /// </summary>
    static AppSettings()
    {
        Log = LogManager.GetLogger(StringResolver.Resolve(-135336079));
        ProductTitle = StringResolver.Resolve(-135336126);
        var assembly = Assembly.GetExecutingAssembly();
        AssemblyVersion = assembly.GetName().Version.ToString();
        AssemblyDescription = ResourceLoader.ReadText(Assembly.GetExecutingAssembly(), StringResolver.Resolve(-135336158), null);
        BuildDateTime = AssemblyHelpers.RetrieveExecutingAssemblyLinkDateTime();
        SdkVersion = typeof(DeviceControl).Assembly.GetName().Version.ToString();

        ExecutablePath = new Uri(assembly.CodeBase).LocalPath;
        ExecutableDirectory = Path.GetDirectoryName(ExecutablePath);

        // Checked before the folder name is taken below, because a DirectoryInfo cannot be built
        // from an empty path.
        if (string.IsNullOrEmpty(ExecutableDirectory))
        {
            throw new ApplicationException(StringResolver.Resolve(-135336140));
        }

        // Per-user folder named after the executable's directory: for C:\Apps\Svc this is the
        // roaming application-data folder plus Svc.
        var userDataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), new DirectoryInfo(ExecutableDirectory).Name);

        // Set for this process only and before any configuration read, so
        // Environment.ExpandEnvironmentVariables in GetConfiguredDataPath can substitute it
        // wherever configured text refers to it.
        EnvironmentVariables.SetVariable(StringResolver.Resolve(-135336722), userDataFolder, EnvironmentVariableTarget.Process, false);

        MachineName = Environment.MachineName;

        OsDescription = string.Format(StringResolver.Resolve(-135336712), Environment.OSVersion.VersionString, Environment.OSVersion.Platform);
        // A blank domain gives the bare user name; otherwise the domain, a resolved separator and
        // the user name are joined.
        CurrentUserName = string.IsNullOrWhiteSpace(Environment.UserDomainName) ? Environment.UserName : Environment.UserDomainName + StringResolver.Resolve(-135336760) + Environment.UserName;

        // Machine-wide folder built from common application data, then the executable's directory
        // name, then a resolved subfolder. Every path assigned below hangs off it, except
        // ProfilesFolder.
        var commonFolder = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), new DirectoryInfo(ExecutableDirectory).Name), StringResolver.Resolve(-135336787));

        CommonDataFolder = commonFolder;
        ConfigFilePath = Path.Combine(commonFolder, StringResolver.Resolve(-135336770));
        CacheFolder = Path.Combine(commonFolder, StringResolver.Resolve(-135336820));
        StateFolder = Path.Combine(commonFolder, StringResolver.Resolve(-135336806));
        LocalizationFilePath = Path.Combine(commonFolder, StringResolver.Resolve(-135336837));
        ProfilesFolder = Path.Combine(ExecutableDirectory, StringResolver.Resolve(-135336882));

        // Each image is decoded from an in-memory copy of its file, so the Bitmap or Icon holds
        // only the MemoryStream and no handle to the file on disk.
        BrandBitmap = new Bitmap(new MemoryStream(File.ReadAllBytes(Path.Combine(commonFolder, StringResolver.Resolve(-135336873)))));
        AppIcon = new Icon(new MemoryStream(File.ReadAllBytes(Path.Combine(commonFolder, StringResolver.Resolve(-135336901)))));
        SecondaryIcon = new Icon(new MemoryStream(File.ReadAllBytes(Path.Combine(commonFolder, StringResolver.Resolve(-135336950)))));

        // Built from the localization file path. The Changed and Crashed handlers below only log,
        // and Crashed also logs its exception.
        Localizer = new quateza.Sdk.Localization.Localization(LocalizationFilePath);

        Localizer.Changed += delegate
        {
            Log.Info(StringResolver.Resolve(-135336057));
        };

        Localizer.Crashed += delegate(quateza.Sdk.Localization.ILocalization localization, Exception e)
        {
            Log.Error(StringResolver.Resolve(-135336086), e);
        };
    }



    /// <summary>
    /// Looks up key in the current culture's two-letter language, for example de under de-AT.
    /// fallback and args go to Localizer.T unchanged.
    /// </summary>
    public static string Translate(string key, string fallback, object[] args)
    {
        return Localizer.T(CultureInfo.CurrentCulture.TwoLetterISOLanguageName, key, fallback, args);
    }

    /// <summary>
    /// Tries, in order, the candidates that SplitLocaleKey yields from locale and keeps the first
    /// one the localizer has. An empty locale, or no matching candidate, falls back to the current
    /// culture's two-letter language. Unlike Translate, this trims the result.
    /// </summary>
    public static string TranslateWithLocale(string locale, string key, string fallback, object[] args)
    {
        var language = string.IsNullOrEmpty(locale)
            ? CultureInfo.CurrentCulture.TwoLetterISOLanguageName
            : quateza.Sdk.Localization.Localization.SplitLocaleKey(locale)
                      .FirstOrDefault(candidate => Localizer.HasLanguage(candidate)) ?? CultureInfo.CurrentCulture.TwoLetterISOLanguageName;

        return Localizer.T(language, key, fallback, args).Trim();
    }

    /// <summary>
    /// Nothing is cached, so each getter sees the file as it is now. File.ReadAllText throws when
    /// the file is missing, which fails every getter that calls this.
    /// </summary>
    public static XmlDocument LoadConfigDocument()
    {
        return SafeXmlDocument.FromString(File.ReadAllText(ConfigFilePath), false);
    }

    public static string GetConfiguredDataPath()
    {
        // A missing element gives a resolved default path. Both branches expand %VAR% references,
        // so process variables such as the one set in the static constructor can appear in the
        // value.
        var node = LoadConfigDocument().SelectSingleNode(StringResolver.Resolve(-135336935));

        if (node == null)
        {
            return Environment.ExpandEnvironmentVariables(StringResolver.Resolve(-135336475));
        }

        return Environment.ExpandEnvironmentVariables(node.InnerText);
    }

    /// <summary>
    /// This and GetCacheFilePath join a resolved file name onto the configured data path, so both
    /// move together with it.
    /// </summary>
    public static string GetDataFilePath()
    {
        return Path.Combine(GetConfiguredDataPath(), StringResolver.Resolve(-135336499));
    }

    public static string GetCacheFilePath()
    {
        return Path.Combine(GetConfiguredDataPath(), StringResolver.Resolve(-135336511));
    }

    public static string GetEndpointUrl()
    {
        var node = LoadConfigDocument().SelectSingleNode(StringResolver.Resolve(-135336530));

        if (node == null)
        {
            return StringResolver.Resolve(-135336541);
        }

        // Configured text has one resolved substring replaced by another. The default returned
        // when the element is absent is not altered.
        return node.InnerText.Replace(StringResolver.Resolve(-135336563), StringResolver.Resolve(-135336555));
    }

    /// <summary>
    /// An absent element means false. XmlConvert.ToBoolean accepts true, false, 1 or 0; any other
    /// text throws FormatException to the caller, unlike ReadBooleanSetting below.
    /// </summary>
    public static bool IsTraceEnabled()
    {
        var node = LoadConfigDocument().SelectSingleNode(StringResolver.Resolve(-135336603));

        if (node == null)
        {
            return false;
        }

        return XmlConvert.ToBoolean(node.InnerText);
    }

    /// <summary>
    /// Same rule as IsTraceEnabled: an absent element gives false, and unparsable text throws.
    /// </summary>
    public static bool IsLoggingEnabled()
    {
        var node = LoadConfigDocument().SelectSingleNode(StringResolver.Resolve(-135336637));

        if (node == null)
        {
            return false;
        }

        return XmlConvert.ToBoolean(node.InnerText);
    }

    /// <summary>
    /// Same absent-means-false and throwing-parse rule as IsTraceEnabled.
    /// </summary>
    public static bool IsAutoUpdateEnabled()
    {
        var node = LoadConfigDocument().SelectSingleNode(StringResolver.Resolve(-135336644));

        if (node == null)
        {
            return false;
        }

        return XmlConvert.ToBoolean(node.InnerText);
    }

    /// <summary>
    /// The XPath is a resolved base plus one of two resolved suffixes chosen by primary. The flag
    /// is read from an attribute, not from the element text. A missing element or attribute gives
    /// false; unparsable attribute text throws.
    /// </summary>
    public static bool GetDeviceFlag(bool primary)
    {
        var node = LoadConfigDocument().SelectSingleNode(StringResolver.Resolve(-135339282) + (primary ? StringResolver.Resolve(-135339326) : StringResolver.Resolve(-135339272)));
        var attribute = node?.Attributes?[StringResolver.Resolve(-135339355)];

        return attribute != null && XmlConvert.ToBoolean(attribute.InnerText);
    }

    /// <summary>
    /// Maps the key attribute of each matched element to that element's text. Elements with a
    /// missing or empty key are skipped. For duplicate keys, the last element in document order
    /// wins.
    /// </summary>
    public static IDictionary<string, string> ReadSettingsDictionary()
    {
        var settings = new Dictionary<string, string>();
        var nodes = LoadConfigDocument().SelectNodes(StringResolver.Resolve(-135339384));

        if (nodes != null)
        {
            foreach (XmlNode node in nodes)
            {
                var key = node?.Attributes?[StringResolver.Resolve(-135339453)]?.InnerText;

                if (!string.IsNullOrEmpty(key))
                {
                    settings[key] = node.InnerText;
                }
            }
        }

        return settings;
    }

    /// <summary>
    /// Same absent-means-false and throwing-parse rule as IsTraceEnabled.
    /// </summary>
    public static bool IsKioskMode()
    {
        var node = LoadConfigDocument().SelectSingleNode(StringResolver.Resolve(-135339431));

        if (node == null)
        {
            return false;
        }

        return XmlConvert.ToBoolean(node.InnerText);
    }

    /// <summary>
    /// A missing element gives an empty string, not null.
    /// </summary>
    public static string GetStringValue()
    {
        var node = LoadConfigDocument().SelectSingleNode(StringResolver.Resolve(-135339515));

        if (node == null)
        {
            return string.Empty;
        }

        return node.InnerText;
    }

    /// <summary>
    /// Same absent-means-false and throwing-parse rule as IsTraceEnabled.
    /// </summary>
    public static bool IsPrinterEnabled()
    {
        var node = LoadConfigDocument().SelectSingleNode(StringResolver.Resolve(-135339011));

        if (node == null)
        {
            return false;
        }

        return XmlConvert.ToBoolean(node.InnerText);
    }


    /// <summary>
    /// Returns the file of the first log4net FileAppender in the logger's repository;
    /// RollingFileAppender also qualifies as a subclass. If none is configured, this throws
    /// ApplicationException.
    /// </summary>
    public static string GetLogFilePath()
    {
        foreach (var appender in Log.Logger.Repository.GetAppenders())
        {
            var fileAppender = appender as log4net.Appender.FileAppender;

            if (fileAppender != null)
            {
                return fileAppender.File;
            }
        }

        throw new ApplicationException(StringResolver.Resolve(-135339048));
    }

    /// <summary>
    /// A missing element gives a resolved default under CommonDataFolder. Configured text is
    /// trimmed, then kept as is when IoUtilities.IsValidAbsolutePath accepts it. Otherwise it is
    /// treated as relative, so certs becomes CommonDataFolder\certs.
    /// </summary>
    public static string GetCertificateFolder()
    {
        var node = LoadConfigDocument().SelectSingleNode(StringResolver.Resolve(-135339081));

        if (node == null)
        {
            return Path.Combine(CommonDataFolder, StringResolver.Resolve(-135339115));
        }
        
        var folder = node.InnerText.Trim();

        if (IoUtilities.IsValidAbsolutePath(folder))
        {
            return folder;
        }

        return Path.Combine(CommonDataFolder, folder);
    }

    /// <summary>
    /// Missing, unparsable or out-of-range text all give 0, since XmlConvert.ToInt32 throws
    /// FormatException or OverflowException. Negative values are returned as written.
    /// </summary>
    public static int GetTimeoutValue()
    {
        var node = LoadConfigDocument().SelectSingleNode(StringResolver.Resolve(-135339141));

        if (node == null)
        {
            return 0;
        }

        try
        {
            return XmlConvert.ToInt32(node.InnerText);
        }
        catch (Exception)
        {
            return 0;
        }
    }

    /// <summary>
    /// Zero, missing or unparsable text all map to int.MaxValue, so 0 acts as no upper limit. Other
    /// values, negatives included, are returned as written.
    /// </summary>
    public static int GetMaxTimeout()
    {
        var node = LoadConfigDocument().SelectSingleNode(StringResolver.Resolve(-135339224));

        if (node == null)
        {
            return int.MaxValue;
        }

        try
        {
            var value = XmlConvert.ToInt32(node.InnerText);

            if (value == 0)
            {
                return int.MaxValue;
            }

            return value;
        }
        catch (Exception)
        {
            return int.MaxValue;
        }
    }

    public static List<DisplayLines> GetProfiles()
    {
        var profiles = new List<DisplayLines>();
        var directory = new DirectoryInfo(ProfilesFolder);

        if (!directory.Exists)
        {
            return profiles;
        }

        foreach (var profileDirectory in directory.GetDirectories())
        {
            var mainFile = new FileInfo(Path.Combine(profileDirectory.FullName, StringResolver.Resolve(-135339242)));

            if (mainFile.Exists)
            {
                var profile = new DisplayLines();

                profile.SetLine1(profileDirectory.Name);
                profile.SetLine2(mainFile.FullName);
                
                var thirdFile = new FileInfo(Path.Combine(profileDirectory.FullName, StringResolver.Resolve(-135339804)));

                if (thirdFile.Exists)
                {
                    profile.SetLine3(thirdFile.FullName);
                }

                var fourthFile = new FileInfo(Path.Combine(profileDirectory.FullName, StringResolver.Resolve(-135339789)));

                if (fourthFile.Exists)
                {
                    profile.SetLine4(fourthFile.FullName);
                }

                profiles.Add(profile);
            }
        }

        return profiles;
    }

    /// <summary>
    /// Imports each file directly in the certificate folder, without searching subfolders. A file
    /// that fails to import is logged as a warning and skipped, so the rest still load. A missing
    /// folder gives an empty list.
    /// </summary>
    public static List<X509Certificate2> LoadCertificates()
    {
        var certificates = new List<X509Certificate2>();
        var folder = GetCertificateFolder();

        if (!Directory.Exists(folder))
        {
            return certificates;
        }

        foreach (var file in Directory.GetFiles(folder))
        {
            try
            {
                var certificate = new X509Certificate2();
                
                certificate.Import(File.ReadAllBytes(file));
                certificates.Add(certificate);
            }
            catch (Exception exception)
            {
                Log.Warn(StringResolver.Resolve(-135339840) + file + StringResolver.Resolve(-135337146), exception);
            }
        }

        return certificates;
    }

    /// <summary>
    /// An absent element, or text that fails to parse, yields defaultValue.
    /// </summary>
    private static bool ReadBooleanSetting(string name, bool defaultValue)
    {
        // The element path is a resolved prefix followed by name.
        var node = LoadConfigDocument().SelectSingleNode(StringResolver.Resolve(-135339867) + name);

        try
        {
            return node == null ? defaultValue : XmlConvert.ToBoolean(node.InnerText);
        }
        catch (Exception exception)
        {
            // Parse failures are logged with the setting name before the default is returned.
            Log.Warn(StringResolver.Resolve(-135339894) + name + StringResolver.Resolve(-135339933), exception);

            return defaultValue;
        }
    }

    /// <summary>
    /// Defaults to enabled, so an absent or unparsable element leaves this check on.
    /// </summary>
    public static bool ShouldCheckCertificates()
    {
        return ReadBooleanSetting(StringResolver.Resolve(-135339955), true);
    }

    public static bool ShouldCheckRevocation()
    {
        return ReadBooleanSetting(StringResolver.Resolve(-135339990), true);
    }

    public static bool ShouldValidateSignature()
    {
        return ReadBooleanSetting(StringResolver.Resolve(-135340021), true);
    }

    public static bool ShouldUseCache()
    {
        return ReadBooleanSetting(StringResolver.Resolve(-135339545), true);
    }

    /// <summary>
    /// Unlike the other ReadBooleanSetting wrappers, this one defaults to false.
    /// </summary>
    public static bool ShouldAllowOffline()
    {
        return ReadBooleanSetting(StringResolver.Resolve(-135339577), false);
    }

    /// <summary>
    /// Blank or whitespace-only text counts as false here, where the other boolean getters would
    /// throw. Any other unparsable text still throws.
    /// </summary>
    public static bool IsLegacyModeEnabled()
    {
        var node = LoadConfigDocument().SelectSingleNode(StringResolver.Resolve(-135339585));

        if (node == null || string.IsNullOrWhiteSpace(node.InnerText))
        {
            return false;
        }

        return XmlConvert.ToBoolean(node.InnerText);
    }
}
