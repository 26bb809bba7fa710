using System;
using System.Linq;
using System.Threading;
using NLog;
using quateza.Sdk.Kiosk;

namespace TeldaBex
{
    /// <summary>
    /// The kiosk screen, driven through the Kiosk SDK (the kiosk application's pipe). Each call
    /// returns "OK" or the error text; the kiosk's events come back as Event, the code typed on the
    /// pin pad as KioskCode and the end of a document as EndKiosk.
    /// </summary>
    public class Kiosk
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        public static Kiosk Current { get; set; }

        public delegate void KioskEventHandler(string name, string parameter1, string parameter2);
        public event KioskEventHandler Event;
        public event KioskSdk.KioskErrorHandler Error;
        public event Action<string> KioskCode;
        public event Action<bool> EndKiosk;

        private readonly KioskSdk sdk = new KioskSdk();
        private readonly object connectLock = new object();
        private int connecting;

        public Kiosk()
        {
            sdk.Event += (sender, kioskEvent, parameter1, parameter2) =>
            {
                Event?.Invoke(kioskEvent.ToString(), parameter1, parameter2);
                if (kioskEvent == KioskProtocol.Event.TaskCompleted)
                {
                    // the last completed task finishes the document; while tasks are open the kiosk refuses
                    Call(() => sdk.DocumentFinish());
                }
                if (kioskEvent == KioskProtocol.Event.DocumentFinished || kioskEvent == KioskProtocol.Event.DocumentRejected)
                {
                    EndKiosk?.Invoke(kioskEvent == KioskProtocol.Event.DocumentFinished);
                }
            };
            sdk.Error += (sender, error) => Error?.Invoke(this, error);
            ConnectInBackground();
        }

        /// <summary>
        /// True when the kiosk application is connected and has its pad. Without a connection it
        /// answers false at once and connects in the background (the SDK waits up to 9 s for a
        /// kiosk application that is starting), so a later call finds a kiosk started meanwhile.
        /// </summary>
        public static bool IsAvailable()
        {
            if (Current == null)
            {
                return false;
            }
            if (!Current.sdk.Connected)
            {
                Current.ConnectInBackground();
                return false;
            }
            return Current.sdk.IsDeviceConnected();
        }

        private void ConnectInBackground()
        {
            if (Interlocked.Exchange(ref connecting, 1) == 1)
            {
                return;
            }
            new Thread(() =>
            {
                Connect();
                connecting = 0;
            }) { IsBackground = true, Name = "Kiosk connect" }.Start();
        }

        private bool Connect()
        {
            lock (connectLock)
            {
                try
                {
                    if (!sdk.Connected)
                    {
                        sdk.Connect();
                    }
                    return true;
                }
                catch (Exception e)
                {
                    Log.Info("Kiosk not available: " + e.Message);
                    return false;
                }
            }
        }

        private string Call(Action action)
        {
            if (!Connect())
            {
                return "ERROR: Kiosk not available!";
            }
            try
            {
                sdk.SetMode(KioskProtocol.Mode.Sdk);
                action();
                return "OK";
            }
            catch (Exception e)
            {
                Log.Error(e);
                return "ERROR: " + e.Message;
            }
        }

        /// <summary>
        /// Opens the workstep on the kiosk, which loads it from the server at the URL, and steps
        /// through its signature fields.
        /// </summary>
        public string StartSigning(string workstepId, string url)
        {
            return Call(() =>
            {
                sdk.WorkstepOpen(workstepId, KioskProtocol.OpenWorkstepMode.Sign, new KioskPage { DocRefNumber = 1, PageNumber = 1 }, 0, 0, null, false,
                    new KioskServiceReference { Url = url }, null, false);
                sdk.DocumentStartStepping();
            });
        }

        public string StartAdvertisement()
        {
            return Call(() => sdk.ShowDefaultAdvertisementScreen());
        }

        /// <summary>
        /// Shows the pin pad; the code typed there is raised as KioskCode when the kiosk forwards it.
        /// </summary>
        public string StartCodeInput(bool masked, int maxLength)
        {
            return Call(() =>
            {
                sdk.ShowPinPadDialog(!masked, 1, maxLength);
                new Thread(() =>
                {
                    try
                    {
                        for (int i = 0; i < 3000; i++)
                        {
                            var input = sdk.GetForwardedInputs().FirstOrDefault(x => !string.IsNullOrEmpty(x.Value));
                            if (input != null)
                            {
                                KioskCode?.Invoke(input.Value);
                                return;
                            }
                            Thread.Sleep(200);
                        }
                    }
                    catch (Exception e)
                    {
                        Error?.Invoke(this, e);
                    }
                }) { IsBackground = true }.Start();
            });
        }

        public string KioskViewOn()
        {
            return Call(() => sdk.SetShowReverseScreenMonitor(new quateza.Sdk.Kiosk.Serialization.SdkCommandParameters.ReverseScreenMonitorParameter { ShowScreenMonitor = true }));
        }

        public string KioskViewOff()
        {
            return Call(() => sdk.SetShowReverseScreenMonitor(new quateza.Sdk.Kiosk.Serialization.SdkCommandParameters.ReverseScreenMonitorParameter { ShowScreenMonitor = false }));
        }
    }
}
