/*
 * Command-line helper that, when its first argument is exactly "/killProcesses", finds every
 * running process with the device service's name and kills each one, writing progress to Trace. No
 * arguments, or any other first argument, ends the process with exit code -1. The kill action
 * exits with 0 even when listing or killing processes failed, because those errors are only
 * logged.
 */
using System;
using System.Diagnostics;
using System.Reflection;

namespace BundleHelper
{
    internal class Program
    {
        private static void Log(string message)
        {
            Trace.WriteLine(
                string.Format(Assembly.GetExecutingAssembly().GetName().Version + ": " + message));
        }

        private static void Main(string[] args)
        {
            Log("Starting BundleHelper...");

            // args[0] below would throw on an empty array, so exit with -1 first.
            if (args.Length == 0)
            {
                Environment.Exit(-1);
            }

            if (args[0].Equals("/killProcesses"))
            {
                Log("Starting action '/killProcesses'...");
                try
                {
                    var ddprocesses = Process.GetProcessesByName("quateza.DeviceService");
                    Log(string.Format("Detected {0} running '{1}' processes",
                        ddprocesses.Length, "quateza.DeviceService"));
                    foreach (var process in ddprocesses)
                    {
                        // The inner try means a process that cannot be killed is logged and the
                        // loop moves on to the remaining processes.
                        try
                        {
                            process.Kill();
                            Log("Action '/killProcesses' terminated device driver process");
                        }
                        catch (Exception killEx)
                        {
                            Log(string.Format("Action '/killProcesses' failed to terminate device driver process: {0}",
                                killEx));
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log(string.Format("Action '/killProcesses' failed to terminate device driver processes: {0}",
                        ex));
                }

                Environment.Exit(0);
            }

            Environment.Exit(-1);
        }
    }
}
