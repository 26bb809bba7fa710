/*
 * Exposes a SignalR hub through which a browser client drives a kiosk display and the two signing
 * paths, certificate and signature pad. Only one connection at a time may use the devices. Its id
 * is kept in the static currentId, and every other caller gets the "IN_USE" string back. Signing
 * is accepted synchronously and then runs on a background task, with its outcome pushed to the
 * requesting connection through the SigningResult callback. A static lock and the InSigning, Exit
 * and CertSig flags coordinate these tasks with ExitEvent, which postpones an exit until a running
 * signing finishes and then restarts the executable.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using Microsoft.AspNet.SignalR;
using TeldaBex.Exceptions;
using NLog;
using System.Security.Cryptography;
using System.Text;
using System.Diagnostics;
using TeldaBex.SignatureHandlers.DigitalSignature;
using TeldaBex.SignatureHandlers.WacomPad;

namespace TeldaBex
{
    /// <summary>
    /// SignalR creates a fresh hub instance for each invocation, so anything that must survive
    /// between calls is kept in static fields.
    /// </summary>
    public class DriverHub : Hub
    {
        readonly Logger Log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Captured when each hub instance is constructed. The kiosk wrapper methods below forward
        /// to this reference.
        /// </summary>
        readonly Kiosk Kiosk = TeldaBex.Kiosk.Current;

        public DriverHub()
        {
        }

        /// <summary>
        /// Guards the InSigning, Exit and CertSig transitions, which are touched by hub calls, the
        /// background signing tasks and ExitEvent.
        /// </summary>
        static object signLock = new object();
        /// <summary>
        /// Holds the connection that owns the devices. Null means free, and the first connection to
        /// call InUse then claims ownership.
        /// </summary>
        static string currentId = null;
        static string inUse = "IN_USE";
        static bool inSigning = false;
        /// <summary>
        /// Setting this to false while an exit is pending runs ExitDriver before the flag is
        /// stored. Every caller that assigns it here holds signLock.
        /// </summary>
        public static bool InSigning
        {
            get
            {
                return inSigning;
            }
            set
            {
                if (!value && Exit)
                {
                    ExitDriver();
                }
                inSigning = value;
            }
        }

        /// <summary>
        /// Set by ExitEvent when an exit arrives during signing. From then on, new signing requests
        /// are refused, and the next reset of InSigning performs the exit.
        /// </summary>
        static bool Exit = false;
        /// <summary>
        /// Set when a certificate signing is accepted, and nothing in this class resets it.
        /// ExitEvent ignores exit requests until it is true.
        /// </summary>
        static bool CertSig = false;

        /// <summary>
        /// Notifies all clients, starts a new instance of the same executable with a restart
        /// argument, and then ends this one. For example, with driverId "abc" the arguments are
        /// "teldaBex:/abc restart"; without a driverId they are just "restart".
        /// </summary>
        static void ExitDriver()
        {
            SendExit();
            String appName = System.Windows.Forms.Application.ExecutablePath;
            if (Program.driverId != null)
            {
                System.Diagnostics.Process.Start(appName, "teldaBex:/" + Program.driverId + " restart");
            } else
            {
                System.Diagnostics.Process.Start(appName, "restart");
            }
            System.Windows.Forms.Application.Exit();
        }

        /// <summary>
        /// If a certificate signing is running, this only records Exit, and the finally block of
        /// that task performs the exit. If none is running, it exits immediately.
        /// </summary>
        public static void ExitEvent()
        {
            lock(signLock)
            {
                if (CertSig)
                {
                    if (InSigning)
                    {
                        Exit = true;
                        return;
                    } else
                    {
                        ExitDriver();
                    }
                }
            }
        }

        /// <summary>
        /// The static broadcasters go through the GlobalHost hub context rather than a hub
        /// instance. That lets them run outside a client call, for example from the advertisement
        /// thread.
        /// </summary>
        public static void KioskEvent(String name, String parameter1, String parameter2)
        {
            var context = GlobalHost.ConnectionManager.GetHubContext<DriverHub>();
            context.Clients.All.KioskEvent(name, parameter1, parameter2);
        }

        public static void SendExit()
        {
            var context = GlobalHost.ConnectionManager.GetHubContext<DriverHub>();
            context.Clients.All.Exit();
        }

        /// <summary>
        /// Clients receive only the Base64 of the SHA-256 hash, never the entered value. The
        /// 32-byte digest always becomes a 44-character string.
        /// </summary>
        public static void KioskCode(String value)
        {
            var bytes = Encoding.UTF8.GetBytes(value);
            var hash = SHA256.Create().ComputeHash(bytes);
            var hashBase64 = Convert.ToBase64String(hash);
            var context = GlobalHost.ConnectionManager.GetHubContext<DriverHub>();
            context.Clients.All.KioskCode(hashBase64);
        }

        public static void EndKiosk(bool accept)
        {
            var context = GlobalHost.ConnectionManager.GetHubContext<DriverHub>();
            context.Clients.All.EndKiosk(accept);
        }

        public static void ClearCurrent()
        {

        }

        public void Send(String name, String message)
        {
            Clients.All.addMessage(name, message);
        }

        /// <summary>
        /// Has a side effect: if nobody owns the devices, the caller becomes the owner. It returns
        /// true only when a different connection already owns them. Example: A connects and
        /// currentId becomes A, then a call from B returns true.
        /// </summary>
        public bool InUse()
        {
            if (currentId == null)
            {
                currentId = Context.ConnectionId;
            }
            return currentId != Context.ConnectionId;
        }

        /// <summary>
        /// Both checks run in turn, so when the caller is not the owner and the id is blank, the
        /// blank-id message replaces "IN_USE". The kiosk result string is returned to the client as
        /// is.
        /// </summary>
        public String StartSigning(String workstepId, string url)
        {
            Log.Info("CALL StartSigning: " + workstepId + ", " + url);
            String error = null;
            if (InUse())
            {
                error = inUse;
            }
            if (String.IsNullOrWhiteSpace(workstepId))
            {
                error = "Prazen id podpisnega koraka!";
            }
            if (error != null)
            {
                Log.Error(error);
                return error;
            }
            String result = Kiosk.StartSigning(workstepId, url);
            Log.Info(result);
            return result;
        }

        /// <summary>
        /// This kiosk wrapper and the three after it follow the same pattern: reject non-owners
        /// with "IN_USE", otherwise return the kiosk's result string.
        /// </summary>
        public String StartAdvertisement()
        {
            Log.Info("CALL StartAdvertisement");
            if (InUse())
            {
                String eMsg = inUse;
                Log.Error(eMsg);
                return eMsg;
            }
            String result = Kiosk.StartAdvertisement();
            Log.Info(result);
            return result;
        }

        public String StartCodeInput(bool masked, int maxLength)
        {
            Log.Info(string.Format("CALL StartCodeInput: {0}, {1}", masked, maxLength));
            if (InUse())
            {
                String eMsg = inUse;
                Log.Error(eMsg);
                return eMsg;
            }
            String result = Kiosk.StartCodeInput(masked, maxLength);
            Log.Info(result);
            return result;
        }

        public String KioskViewOn()
        {
            Log.Info("CALL KioskViewOn");
            if (InUse())
            {
                String eMsg = inUse;
                Log.Error(eMsg);
                return eMsg;
            }
            String result = Kiosk.KioskViewOn();
            Log.Info(result);
            return result;
        }

        public String KioskViewOff()
        {
            Log.Info("CALL KioskViewOff");
            if (InUse())
            {
                String eMsg = inUse;
                Log.Error(eMsg);
                return eMsg;
            }
            String result = Kiosk.KioskViewOff();
            Log.Info(result);
            return result;
        }

        /// <summary>
        /// The licence queries and certificate listings below do not check ownership.
        /// </summary>
        public String LicenceId()
        {
            Log.Info("CALL LicenceId");
            return DriverUtil.LicenceId();
        }

        public String LicenceId(bool envelope)
        {
            Log.Info(string.Format("CALL LicenceId: {0}", envelope));
            return DriverUtil.LicenceId(envelope);
        }

        /// <summary>
        /// Any failure is logged and turned into an empty list, so the client sees the same result
        /// for an error as for having no certificates.
        /// </summary>
        public List<CertificateInfo> GetCertificates()
        {
            Log.Info("CALL GetCertificates");
            try
            {
                return DriverUtil.SigningCertificates();
            } catch (Exception e)
            {
                Log.Error(e);
                return new List<CertificateInfo>();
            }
        }


        public List<CertificateInfo> GetCertificates(String eSigUrl, string workstepId)
        {
            Log.Info("CALL GetCertificates");
            try
            {
                return DriverUtil.SigningCertificates(eSigUrl, workstepId);
            } catch (Exception e)
            {
                Log.Error(e);
                return new List<CertificateInfo>();
            }
        }

        public String GetCertImage(String thumbprint)
        {
            return GetCertImage(thumbprint, null);
        }
        
        /// <summary>
        /// The handler is built with only the thumbprint and language. Any exception yields null
        /// instead of an image string.
        /// </summary>
        public String GetCertImage(String thumbprint, String language)
        {
            Log.Info("CALL GetCertImage: " + thumbprint);
            try
            {
                DigitalSignatureHandler digitalSignatureHandler = new DigitalSignatureHandler(null, thumbprint, null, null, language);
                return digitalSignatureHandler.GetSignatureImage();
            } catch (Exception e)
            {
                Log.Error(e);
                return null;
            }
        }

        public String SignWithCertAuth(String workstepId, string thumbprint, string url, string eSigUrl)
        {
            return SignWithCertAuth(workstepId, thumbprint, url, eSigUrl, null);
        }

        /// <summary>
        /// Returns "OK" as soon as the request is accepted; the real outcome comes later through
        /// SigningResult. Code 0 means success, 20 a revoked certificate, and 1 a generic failure
        /// or an unchecked CRL. Other codes come from TeldaBexException.
        /// </summary>
        public String SignWithCertAuth(String workstepId, string thumbprint, string url, string eSigUrl, string language)
        {
            Log.Info("CALL SignWithCert: " + workstepId + ", " + thumbprint + ", " + url);
            if (InUse())
            {
                String eMsg = inUse;
                Log.Error(eMsg);
                return eMsg;
            }
            // The test and the setting of the flags share one lock, so two simultaneous requests
            // cannot both start signing, and neither can start once an exit is pending.
            lock (signLock)
            {
                if (InSigning)
                {
                    Log.Error("Signing in progress!");
                    return "ERROR: Signing in progress!";
                }
                if (Exit)
                {
                    Log.Error("Exit in progress!");
                    return "ERROR: Exit in progress!";
                }
                InSigning = true;
                CertSig = true;
            }
            // Context belongs to this invocation, so the connection id is copied out before the
            // task, which outlives the call, needs it.
            String connectionId = Context.ConnectionId;
            Log.Info("connectionId: " + connectionId);
            Task.Run(() => {
                try
                {
                    DigitalSignatureHandler digitalSignatureHandler = new DigitalSignatureHandler(workstepId, thumbprint, url, eSigUrl, language);
                    // When CRL checking is enabled, signing goes ahead only if the CRL was
                    // actually checked and the certificate is not revoked. A check that could not
                    // be made fails with code 1.
                    if (TeldaBex.Properties.Settings.Default.CheckCrl)
                    {
                        CertificateResult result = digitalSignatureHandler.CheckCertificate();
                        if(result.CrlChecked)
                        {
                            if(result.Revoked)
                            {
                                throw new TeldaBexException(20, Localization.Translations.Get("certificateRevoked", language));
                            }
                        }
                        else
                        {
                            throw new TeldaBexException(1, Localization.Translations.Get("crlNotChecked", language));
                        }
                    }
                    digitalSignatureHandler.Sign();
                    Clients.Caller.SigningResult(0, "OK");
                } catch (TeldaBexException e)
                {
                    String msg = e.Message;
                    // Only code-1 messages get the "ERROR: " prefix, and only when it is not
                    // already there. For example, "x" with code 1 becomes "ERROR: x", while a
                    // code-20 message is sent unchanged.
                    if (e.Code == 1 && msg != null && !msg.StartsWith("ERROR"))
                    {
                        msg = "ERROR: " + msg;
                    }
                    Clients.Client(connectionId).SigningResult(e.Code, msg);
                    Log.Error(e);
                } catch (Exception e)
                {
                    // Exceptions from outside the driver's own type are always reported as code 1,
                    // prefixed in the same way.
                    Clients.Client(connectionId).SigningResult(1, (e.Message.StartsWith("ERROR") ? "" : "ERROR: ") + e.Message);
                    Log.Error(e);
                } finally
                {
                    // Runs on success and on failure. If ExitEvent set Exit during the signing,
                    // this assignment triggers ExitDriver on the background thread.
                    lock (signLock)
                    {
                        InSigning = false;
                    }
                }
                
            });
            return "OK";
        }

        /// <summary>
        /// Shorthand for certificate signing without an eSigUrl or language.
        /// </summary>
        public String SignWithCert(String workstepId, string thumbprint, string url)
        {
            return SignWithCertAuth(workstepId, thumbprint, url, null, null);
        }

        public String SignWithPad(String workstepId, string url)
        {
            return SignWithPad(workstepId, url, null);
        }

        /// <summary>
        /// Same accept-then-report flow as certificate signing, but with the pad handler. It leaves
        /// CertSig untouched, so on its own it does not make ExitEvent act.
        /// </summary>
        public String SignWithPad(String workstepId, string url, String eSigUrl)
        {
            Log.Info("CALL SignWithPad: " + workstepId + ", " + url);
            if (InUse())
            {
                String eMsg = inUse;
                Log.Error(eMsg);
                return eMsg;
            }
            lock (signLock)
            {
                if (InSigning)
                {
                    Log.Error("Signing in progress!");
                    return "ERROR: Signing in progress!";
                }
                if (Exit)
                {
                    Log.Error("Exit in progress!");
                    return "ERROR: Exit in progress!";
                }
                InSigning = true;
            }
            String connectionId = Context.ConnectionId;
            Log.Info("connectionId: " + connectionId);
            Task.Run(() => {
                try
                {
                    WacomPadHandler wacomPadHandler = new WacomPadHandler(workstepId, url, eSigUrl);
                    wacomPadHandler.Sign();
                    Clients.Client(connectionId).SigningResult(0, "OK");
                } catch (TeldaBexException e)
                {
                    String msg = e.Message;
                    if (e.Code == 1 && msg != null && !msg.StartsWith("ERROR"))
                    {
                        msg = "ERROR: " + msg;
                    }
                    Clients.Client(connectionId).SigningResult(e.Code, msg);
                    Log.Error(e);
                } catch (Exception e)
                {
                    Clients.Client(connectionId).SigningResult(1, (e.Message.StartsWith("ERROR") ? "" : "ERROR: ") + e.Message);
                    Log.Error(e);
                } finally
                {
                    lock (signLock)
                    {
                        InSigning = false;
                    }
                }
            });
            return "OK";
        }

        /// <summary>
        /// Skips the cancel when the pad cannot be connected, and only logs failures. No ownership
        /// check is made.
        /// </summary>
        public void CancelPad()
        {
            Log.Info("CALL CancelPad");
            try
            {
                if (WacomDriver.Connect(false))
                {
                    WacomDriver.PerformCancel();
                    WacomDriver.ShowWelcome();
                }
            } catch (Exception e)
            {
                Log.Error(e);
            }
        }

        /// <summary>
        /// The pad counts as found only if both Connect and IsConnected succeed. The InUse call can
        /// also make the caller the owner.
        /// </summary>
        public DetectionResult DetectDevices()
        {
            bool kioskFound = TeldaBex.Kiosk.IsAvailable();
            bool padFound = WacomDriver.Connect(false);
            if(padFound)
            {
                padFound = WacomDriver.IsConnected();
            }
            return new DetectionResult() { KioskFound = kioskFound, PadFound = padFound, InUse = InUse() };
        }

        /// <summary>
        /// A failed kiosk restart is logged and the connection still proceeds. Only
        /// TeldaBexException is caught here.
        /// </summary>
        public override Task OnConnected()
        {
            Log.Info("OnConnected: " + Context.ConnectionId);
            if (Properties.Settings.Default.RestartKiosk)
            {
                Log.Info("Restarting kiosk...");
                try
                {
                    KioskUtil.RestartKiosk(Properties.Settings.Default.StartOnly);
                }
                catch (TeldaBexException e)
                {
                    Log.Error("Kiosk restart error: " + e.Message, e);
                }
                Log.Info("...done.");
            }
            // Every new connection takes ownership unconditionally, replacing any previous owner.
            currentId = Context.ConnectionId;
            backgroundStartAdvertisement();
            return base.OnConnected();
        }

        /// <summary>
        /// Runs on its own thread so the connection event is not held up. Errors are broadcast to
        /// all clients as an "SdkError" kiosk event carrying the exception text.
        /// </summary>
        private void backgroundStartAdvertisement()
        {
            if (TeldaBex.Kiosk.IsAvailable())
            {
                new System.Threading.Thread(() =>
                {
                    try
                    {
                        Kiosk.StartAdvertisement();
                    } catch (Exception e)
                    {
                        KioskEvent("SdkError", e.ToString(), null);
                        Log.Error(e);
                    }
                }).Start();
            }
        }        

        public override Task OnReconnected()
        {
            Log.Info("OnReconnected: " + Context.ConnectionId);
            return base.OnReconnected();
        }

        public override Task OnDisconnected(bool stopCalled)
        {
            Log.Info("OnDisconnected: " + Context.ConnectionId);
            // Only the owner's disconnect releases ownership and restarts the advertisement;
            // disconnects from displaced connections change nothing.
            if (currentId == Context.ConnectionId)
            {
                currentId = null;
                backgroundStartAdvertisement();
            } else
            {
                Log.Info("Old connection!");
            }
            return base.OnDisconnected(stopCalled);
        }

        /// <summary>
        /// Releases ownership without checking which connection calls it.
        /// </summary>
        public void Flush()
        {
            currentId = null;
        }

        public string Version()
        {
            return DriverUtil.Version();
        }
        
    }
}
