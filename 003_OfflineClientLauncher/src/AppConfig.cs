using System.Configuration;

/// <summary>
/// Reads the launcher's settings from the appSettings of its .config file. A missing key gives null.
/// </summary>
public static class AppConfig
{
    public static string GetClientFilename()
    {
        return ConfigurationManager.AppSettings["ClientFilename"];
    }

    /// <summary>
    ///     The client can only be handed a command line when its file name is configured
    /// </summary>
    public static bool HasCommandLineArgs()
    {
        return !string.IsNullOrEmpty(GetClientFilename());
    }

    public static bool HasCachePath()
    {
        return !string.IsNullOrEmpty(GetCachePath());
    }

    public static string GetCachePath()
    {
        return ConfigurationManager.AppSettings["CachePath"];
    }
}
