/*
 * Starts the driver by reading an optional id and restart flag from the command line and comparing
 * them with the id and version stored in user-scope environment variables. That comparison decides
 * whether this launch takes the single-instance lock by force, ending other instances, or quits
 * quietly when another instance already holds it. Once the lock is held, Kiosk events are routed
 * to DriverHub, the signature pad is connected and smart-card monitoring starts. The WinForms
 * message loop then runs until the application context ends, after which card monitoring and the
 * lock are released. Any exception is logged and not rethrown.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using NLog;
using PCSC;
using PCSC.Monitoring;

namespace TeldaBex
{
    static class Program
    {
        /// <summary>
        /// Created only when StartCardMonitoring finds at least one reader. It stays null
        /// otherwise, which StopCardMonitoring checks before touching it.
        /// </summary>
        static ISCardMonitor monitor = null;

        /// <summary>
        /// Null unless an id argument was given, and passed on to CustomApplicationContext.
        /// </summary>
        public static string driverId { get; set; }

        [STAThread]
        static void Main(string[] args)
        {
            var Log = LogManager.GetCurrentClassLogger();
            Log.Info($"TeldaBex version {DriverUtil.Version()} start!");

            try
            {
                bool restart = false;
                driverId = null;
                // Accepted forms are no arguments, "restart", "<id>" and "<id> restart". For
                // example, args {"abc","restart"} gives driverId "abc" and restart true, while
                // "restart" alone leaves driverId null.
                if (args.Length > 0)
                {
                    if (args[0] == "restart")
                    {
                        restart = true;
                    }
                    else
                    {
                        // an id was given
                        driverId = args[0];
                        // The prefix check ignores case because both sides are lowercased first.
                        if (driverId.ToLower().StartsWith("teldaBex:".ToLower()))
                        {
                            driverId = driverId.Substring(10);
                        }
                        if (args.Length > 1)
                        {
                            restart = (args[1] == "restart");
                        }
                    }
                }

                // These hold the id and version last written by an instance that claimed the lock,
                // so a later launch can tell whether anything changed.
                var oldId = Environment.GetEnvironmentVariable("brarerix.TeldaBex.Id", EnvironmentVariableTarget.User);
                var oldVersion = Environment.GetEnvironmentVariable("brarerix.TeldaBex.Version", EnvironmentVariableTarget.User);

                Log.Info($"id: {driverId} oldId: {oldId} oldVersion: {oldVersion} restart: {restart}");

                if (restart) Thread.Sleep(100);

                string version = DriverUtil.Version();
                // The single | evaluates both sides. A new id, a new version or a restart request
                // takes the lock by force. Otherwise a launch with a stored id "abc", the same
                // version and argument "abc" goes to the else branch and exits if another instance
                // holds the lock.
                if ((driverId != oldId || version != oldVersion) | restart)
                {
                    // If another process holds the lock, same-named processes are killed, the code
                    // waits 100 ms and retries once. A second failure throws code 22, which the
                    // outer catch logs.
                    if (!SingleInstance.Start())
                    {
                        SingleInstance.KillOthers();

                        Thread.Sleep(100);

                        if (!SingleInstance.Start())
                        {
                            throw new TeldaBexException(22, "Unable to aquire lock!");
                        }

                    }

                    // The stored id and version are updated only after this instance holds the
                    // lock.
                    Environment.SetEnvironmentVariable("brarerix.TeldaBex.Id", driverId, EnvironmentVariableTarget.User);
                    Environment.SetEnvironmentVariable("brarerix.TeldaBex.Version", version, EnvironmentVariableTarget.User);
                }
                else
                {
                    if (!SingleInstance.Start()) return;
                }

                try
                {
                    // Kiosk.Current must be assigned before the handlers subscribe. SDK errors
                    // reach DriverHub as an "SdkError" event carrying the exception text.
                    Kiosk.Current = new Kiosk();

                    Kiosk.Current.Event += DriverHub.KioskEvent;
                    Kiosk.Current.Error += (object sender, Exception ex) => { DriverHub.KioskEvent("SdkError", ex.ToString(), null); };
                    Kiosk.Current.KioskCode += DriverHub.KioskCode;
                    Kiosk.Current.EndKiosk += DriverHub.EndKiosk;

                    Application.EnableVisualStyles();
                    Application.SetCompatibleTextRenderingDefault(false);
                    if (Kiosk.IsAvailable())
                    {
                        Kiosk.Current.StartAdvertisement();
                    }
                    // The result of Connect is ignored, so startup continues even when no pad is
                    // found.
                    WacomDriver.Connect();
                    StartCardMonitoring();

                    KioskUtil.LogDisplays(KioskUtil.AllDisplays());

                    // Blocks until the application context exits, and then the finally block runs.
                    Application.Run(new CustomApplicationContext(driverId));
                }
                finally
                {
                    // The cleanup runs even when startup throws after the lock was taken, so
                    // monitoring stops and the mutex is released.
                    StopCardMonitoring();
                    SingleInstance.Stop();
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }
        }

        private static void StartCardMonitoring()
        {
            var Log = LogManager.GetCurrentClassLogger();
            // Readers are listed once at startup, so a reader attached later is not monitored.
            string[] readerNames = null;
            try
            {
                using (var context = ContextFactory.Instance.Establish(SCardScope.System))
                {
                    Log.Info("Currently connected readers: ");
                    readerNames = context.GetReaders();
                    foreach (var reader in readerNames)
                    {
                        Log.Info("\t" + reader);
                    }
                }
            }
            catch (PCSC.Exceptions.NoServiceException ex)
            {
                // A missing PC/SC service is logged at info level and leaves readerNames null, so
                // no monitor is created.
                Log.Info(ex.Message);
            }
            catch (Exception ex)
            {
                Log.Warn(ex.Message);
            }
            if ((readerNames?.Length ?? 0) > 0)
            {
                monitor = MonitorFactory.Instance.Create(SCardScope.System);
                monitor.CardInserted += (sender, args_) => Log.Info("Card inserted: " + args_.ReaderName);
                // Removing a card triggers DriverHub.ExitEvent, while inserting a card is only
                // logged.
                monitor.CardRemoved += (sender, args_) => {
                    Log.Info("Card removed: " + args_.ReaderName);
                    DriverHub.ExitEvent();
                };
                monitor.MonitorException += (sender, args_) => Log.Info("Monitor exception: " + args_.Message);
                monitor.Start(readerNames);
            }
        }

        private static void StopCardMonitoring()
        {
            if (monitor != null)
            {
                // Cancel is called only while the monitor is running, but Dispose always runs.
                if (monitor.Monitoring)
                {
                    monitor.Cancel();
                }
                monitor.Dispose();
            }
        }

    }
}
