/*
 * Handles a command-line mode that upgrades a client XML file. It configures log4net from an
 * in-memory string, logs the arguments, and then chooses a merger or a node replacer by the second
 * argument, with the third argument as the source path. The process always ends through
 * Environment.Exit: 0 on success, or 1 after any exception is logged.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using log4net;
using log4net.Config;
using quateza.client.Classes.Utils;

internal static class Program2
{
    private static readonly ILog Log = LogManager.GetLogger(StringResolver.GetString(-378129641));

    public static bool HasCommandFlag(string[] args)
    {
        // An empty array returns false instead of throwing, because the length check runs first.
        return args.Length != 0 && args[0] == StringResolver.GetString(-378129603);
    }

    private static void LogArguments(IEnumerable<string> args)
    {
        StringBuilder builder = new StringBuilder();
        foreach (string arg in args)
        {
            builder.Append(arg);
            // A separator is appended after every argument, including the last one.
            builder.Append(StringResolver.GetString(-378137893));
        }
        Log.Info(StringResolver.GetString(-378130040) + builder.ToString());
    }

    public static void RunCommand(string[] args)
    {
        try
        {
            string logConfig = StringResolver.GetString(-378129459);
            // The configuration text is turned into bytes with Encoding.Default and read from
            // memory, so no log configuration file is needed.
            using (MemoryStream stream = new MemoryStream(Encoding.Default.GetBytes(logConfig)))
            {
                XmlConfigurator.Configure(stream);
            }
            Log.Info(StringResolver.GetString(-378129672));
            LogArguments(args);
            // This needs at least three arguments. With fewer, the index throws, the catch block
            // logs it, and the process exits with code 1.
            if (args[1] == StringResolver.GetString(-378129761))
            {
                new XmlConfigMerger(ClientConstants.FileGlobalConfig).UpgradeFrom(args[2]);
            }
            else if (args[1] == StringResolver.GetString(-378129747))
            {
                new XmlNodeReplacer(ClientConstants.FileGlobalLayouts).UpgradeFrom(args[2]);
            }
            else
            {
                // An unknown second argument is rejected here. The catch block below turns this
                // into exit code 1.
                throw new ApplicationException(StringResolver.GetString(-378129757) + args[1] + StringResolver.GetString(-378119045));
            }
        }
        catch (Exception ex)
        {
            Log.Error(StringResolver.GetString(-378127038), ex);
            Environment.Exit(1);
        }
        // This line is reached only when the try block completes, because Environment.Exit(1) does
        // not return.
        Environment.Exit(0);
    }
}
