using System;
using System.IO;
using System.Reflection;

public static class StartupLogger
{
    /// <summary>
    /// Configures logging from the exe's .config and logs the start under the given logger name.
    /// </summary>
    public static void Initialize(string loggerName)
    {
        log4net.ILog logger = log4net.LogManager.GetLogger(loggerName);
        OfflineClientLauncher.LogUtils.Configure(logger);
        LogAssemblyInfo(logger);
    }

    /// <summary>
    /// Logs the entry assembly's file name, its version and the local start time.
    /// </summary>
    public static void LogAssemblyInfo(log4net.ILog logger)
    {
        Assembly assembly = Assembly.GetEntryAssembly();

        logger.Info(ResourceStrings.Get(-703110422) + Path.GetFileName(assembly.Location) +
                    ResourceStrings.Get(-703110504) +
                    assembly.GetName().Version + ResourceStrings.Get(-703110474) +
                    DateTime.Now + ResourceStrings.Get(-703110466));
    }
}
